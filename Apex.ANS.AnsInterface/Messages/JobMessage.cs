/*
 * Converts the text of a job message into typed members and converts those members back into text.
 * Reading runs through FromText: the inherited ParseTextIntoFields first, then PopulateFields,
 * which copies each parsed entry into its matching F_ member using a getter suited to the member's
 * type, and then Validate if the caller asks for it. Writing runs the other way: BuildMessageText
 * or BuildMessageTextWithoutHeader calls AddMessageFields, which empties the inherited
 * MessageFields list and refills it from the F_ members, and then GetMessageText renders the list.
 * MessageFields is the state that both directions share. PopulateFields needs that list already
 * filled by parsing, and each build replaces whatever parsing left in it.
 */
using System;
using System.Collections.Generic;
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Parser;

namespace Apex.ANS.AnsInterface.Messages
{
    /// <summary>
    /// Holds one job message as a flat set of nullable members, one per field kind. A null member
    /// generally means that field is absent. Members declared from F_Recovery_Driver to
    /// F_Engine_Details are public fields and the rest are auto-properties, so code that lists only
    /// properties by reflection sees the second group and not the first.
    /// </summary>
    public class JobMessage : BaseAnsMessage
    {
        /// <summary>
        /// Set by PopulateFields from the Recovery_Driver entry and written back under the same
        /// kind by AddMessageFields.
        /// </summary>
        public string F_Recovery_Driver;
        public string F_UNKNOWN;
        /// <summary>
        /// Holds a time of day only; the matching full date and time arrives separately in
        /// F_ETA_Date_Time.
        /// </summary>
        public TimeSpan? F_ETA;
        public DateTime? F_ETA_Date_Time;
        public TimeSpan? F_Clear_Time;
        /// <summary>
        /// Elapsed values are whole numbers read through the int getter, unlike the clock times
        /// around them, which are TimeSpan values.
        /// </summary>
        public int? F_At_Scene_Time_Elapsed;
        public int? F_Clear_Time_Elapsed;
        public TimeSpan? F_Dispatch_Time;
        public string F_Vehicle_Used;
        public string F_Engine_Details;

        /// <summary>
        /// Prices, miles and costs are kept as strings, so no numeric parsing or formatting happens
        /// in this class, and a value that is not a number is carried as is.
        /// </summary>
        public string F_Quoted_Price { get; set; }
        public string F_Authorised_Miles { get; set; }
        public string F_Authorised_Cost { get; set; }
        public string F_Authorisation_Number { get; set; }
        public string F_VAT_Number { get; set; }
        public string F_Agent_Number { get; set; }
        /// <summary>
        /// The job's date and its time of day are separate members, read from the Job_Date and
        /// Job_Time entries and written back as two entries.
        /// </summary>
        public DateTime? F_JobDate { get; set; }
        public TimeSpan? F_JobTime { get; set; }
        public string F_Job_No { get; set; }
        public string F_Case_Number { get; set; }
        public DateTime? F_CallReceived_DateTime { get; set; }
        public string F_Membership_Number { get; set; }
        public string F_Clients_Name { get; set; }
        public string F_Clients_Address { get; set; }
        public string F_Vehicle_Category { get; set; }
        public string F_Vehicle_Registration { get; set; }
        public string F_Odometer_Reading { get; set; }
        /// <summary>
        /// The enum value is read through GetTransmissionTypeValueField rather than a string
        /// getter, so the text must map onto a TransmissionTypes member to be kept.
        /// </summary>
        public AnsEnums.TransmissionTypes? F_TransmissionType { get; set; }
        public string F_Engine_And_FuelType { get; set; }
        public string F_FuelType { get; set; }
        public string F_Drivers_Location { get; set; }
        public string F_Vehicle_Colour { get; set; }
        public string F_Vehicle_Contents { get; set; }
        public bool? F_TowingFlag { get; set; }
        public string F_Vehicle_Gross_Mass { get; set; }
        public string F_Symptom { get; set; }
        public string F_Tow_Type { get; set; }
        public string F_Vehicle_Make { get; set; }
        public string F_Vehicle_Model { get; set; }
        public string F_Location { get; set; }
        public string F_Main_Phone_Number { get; set; }
        public string F_Alternate_Phone_Number { get; set; }
        public string F_Location_Of_Keys { get; set; }
        /// <summary>
        /// Composite values such as people on board, fault details, coordinates, prebook reasons
        /// and symptom details each have a dedicated getter in PopulateFields and are written back
        /// through an AddMessageField overload that matches their type.
        /// </summary>
        public AnsStructures.PeopleOnBoard? F_PeopleOnBoard { get; set; }
        public bool? F_SpecialNeedsFlag { get; set; }
        public AnsStructures.FaultDetails? F_FaultCodeAndDescription { get; set; }
        public string F_Category_Of_Service { get; set; }
        public string F_Deliver_To { get; set; }
        public string F_Remarks_First_Line { get; set; }
        public string F_Notes_First_Line { get; set; }
        public AnsStructures.LatLonCoordinates? F_LocationLatLon { get; set; }
        public string F_Location_Postcode { get; set; }
        public AnsStructures.LatLonCoordinates? F_DeliverToLatLon { get; set; }
        public string F_Controller_Contact { get; set; }
        public DateTime? F_CustomerAgreedEarliestDateTime { get; set; }
        public DateTime? F_CustomerAgreedLatestDateTime { get; set; }
        public bool? F_RebookPermittedFlag { get; set; }
        public bool? F_PriorityFlag { get; set; }
        public AnsEnums.Priority_Reason_Codes? F_PriorityReason { get; set; }
        public string F_Priority_Detail { get; set; }
        public string F_Destination_Postcode { get; set; }
        public string F_AxleType { get; set; }
        public string F_No_Of_Doors { get; set; }
        public string F_Vehicle_Year_Of_Registration { get; set; }
        public string F_Vehicle_Height { get; set; }
        public string F_Vehicle_Width { get; set; }
        public string F_Vehicle_Length { get; set; }
        public string F_Trailer_Type { get; set; }
        public string F_TowedItemAxleType { get; set; }
        public string F_Towed_Item_Height { get; set; }
        public string F_Towed_Item_Width { get; set; }
        public string F_Towed_Item_Length { get; set; }
        public string F_Towed_Item_Weight { get; set; }
        public string F_Towed_Item_Load_Description { get; set; }
        public AnsStructures.PrebookReasonDetails? F_Prebook_Reason { get; set; } 
        public string F_Prebook_Detail { get; set; }
        public string F_Sender_Station_Id { get; set; }
        public string F_Sender_Station_Name { get; set; }
        public string F_Sender_Name { get; set; }
        public string F_Delay_Recall_Time { get; set; }
        public bool? F_SpeedoReadingRequiredFlag { get; set; }
        public bool? F_OnSceneRequired { get; set; }
        public bool? F_ClearRequired { get; set; }
        public bool? F_Images_Required { get; set; }
        /// <summary>
        /// Minutes as a whole number, read through the same int getter as the elapsed times.
        /// </summary>
        public int? F_Ring_On_Approach_Minutes { get; set; }
        /// <summary>
        /// Stored as double although PopulateFields reads it through the decimal getter and casts
        /// the result.
        /// </summary>
        public double? F_Location_Lat_Lon_Accuracy { get; set; }
        public double? F_Destination_Lat_Lon_Accuracy { get; set; }
        /// <summary>
        /// When validation is requested, Validate caps this field at 400 characters as it appears
        /// in the parsed text. Assigning a longer value directly before a build is not checked
        /// here.
        /// </summary>
        public string F_VCRF_Email_Address { get; set; }
        public string F_Vehicle_VIN { get; set; }
        public AnsStructures.SymptomDetails? F_Symptom_Code_And_Description { get; set; }
        
        /// <summary>
        /// Creates a populated job from raw text in a fixed order: parse into MessageFields, copy
        /// into the F_ members, then validate if requested. Null and empty text are both rejected
        /// here, before any parsing starts.
        /// </summary>
        public static JobMessage FromText(string messageText, bool validateMessageText)
        {
            if (string.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message Text is empty, cannot populate fields");
            }
            var job = new JobMessage();
            job.ParseTextIntoFields(messageText);
            // This must follow ParseTextIntoFields, because PopulateFields throws when
            // MessageFields is null or empty.
            job.PopulateFields();
            // Validation runs only after population. If it throws, no job is returned; if it is
            // skipped, a message without a job number still comes back as a job.
            if (validateMessageText)
                job.Validate();
            return job;
        }

        /// <summary>
        /// Works like FromText, but first passes the text and the two node ids to
        /// AddMessageHeaderIfNotExists, so that text without a header can still be parsed. The
        /// empty check comes before that step, so empty text is rejected before any header could be
        /// attached to it.
        /// </summary>
        public static JobMessage FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText, string sourceAnsNodeId,
            string destAnsNodeId)
        {
            if (string.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message Text is empty, cannot populate fields");
            }

            // The possibly extended text replaces the argument, and FromText parses that extended
            // text, header included.
            messageText = AnsMessageParser.AddMessageHeaderIfNotExists(messageText, sourceAnsNodeId, destAnsNodeId);

            return FromText(messageText, validateMessageText);
        }

        /// <summary>
        /// Used by FromText. It sets only the message type, so MessageFields and the header values
        /// come from parsing rather than from this constructor.
        /// </summary>
        public JobMessage()
        {
            MessageType = AnsEnums.MessageTypes.Job;
        }

        /// <summary>
        /// Used to compose an outgoing job. It sets the header values and an empty MessageFields
        /// list, which AddMessageFields then fills from the F_ members at build time.
        /// </summary>
        public JobMessage(string sourceNodeId, string destNodeId, string messageTypeIdentifier, string softwareVersion)
        {
            MessageType = AnsEnums.MessageTypes.Job;
            MessageFields = new List<MessageField>();
            SourceNodeId = sourceNodeId;
            DestinationNodeId = destNodeId;
            MessageTypeIdentifier = messageTypeIdentifier;
            SoftwareVersion = softwareVersion;
        }

        /// <summary>
        /// Copies every known field kind out of MessageFields into its F_ member. Each assignment
        /// reads independently, so the order of the lines here has no effect. Several members are
        /// named differently from their field kinds, for example F_SpecialNeedsFlag from
        /// Special_Needs, F_CallReceived_DateTime from Call_Received_Time and
        /// F_Vehicle_Year_Of_Registration from Year_Of_Registration. A new field therefore needs a
        /// member, a line here and a matching line in AddMessageFields.
        /// </summary>
        protected override void PopulateFields()
        {
            // Guards the required call order: parsing must have produced at least one entry before
            // any getter runs. An empty list throws the same way as a null one.
            if (MessageFields == null || MessageFields.Count == 0)
            {
                throw new Exception("Message text has not been parsed, cannot populate fields");
            }
            F_Vehicle_Used = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Used);
            F_Dispatch_Time = GetSingleTimeField(AnsEnums.AnsFields.Dispatch_Time);
            F_Clear_Time_Elapsed = GetSingleIntValueField(AnsEnums.AnsFields.Clear_Time_Elapsed);
            F_At_Scene_Time_Elapsed = GetSingleIntValueField(AnsEnums.AnsFields.At_Scene_Time_Elapsed);
            F_ETA = GetSingleTimeField(AnsEnums.AnsFields.ETA);
            F_ETA_Date_Time = GetSingleDateTimeValueField(AnsEnums.AnsFields.ETA_Date_Time);
            F_Clear_Time = GetSingleTimeField(AnsEnums.AnsFields.Clear_Time);
            F_Recovery_Driver = GetSingleStringValueField(AnsEnums.AnsFields.Recovery_Driver);
            F_Agent_Number = GetSingleStringValueField(AnsEnums.AnsFields.Agent_Number);
            F_UNKNOWN = GetSingleStringValueField(AnsEnums.AnsFields.UNKNOWN);
            F_Authorisation_Number = GetSingleStringValueField(AnsEnums.AnsFields.Authorisation_Number);
            F_Authorised_Cost = GetSingleStringValueField(AnsEnums.AnsFields.Authorised_Cost);
            F_Authorised_Miles = GetSingleStringValueField(AnsEnums.AnsFields.Authorised_Miles);
            F_AxleType = GetSingleStringValueField(AnsEnums.AnsFields.Axle_Type);
            // The call-received entry is read as a full date and time. AddMessageFields writes it
            // back with a space between the date and the time.
            F_CallReceived_DateTime = GetSingleDateTimeValueField(AnsEnums.AnsFields.Call_Received_Time);
            F_Case_Number = GetSingleStringValueField(AnsEnums.AnsFields.Case_Number);
            F_Category_Of_Service = GetSingleStringValueField(AnsEnums.AnsFields.Category_Of_Service);
            F_ClearRequired = GetSingleBoolValueField(AnsEnums.AnsFields.Clear_Required);
            F_Images_Required = GetSingleBoolValueField(AnsEnums.AnsFields.Images_Required);
            // Client address, delivery address, location, notes, remarks and vehicle contents are
            // read with the multi-line getter. Every other text field here uses the single-value
            // getter.
            F_Clients_Address = GetMultiLineStringValueField(AnsEnums.AnsFields.Clients_Address);
            F_Clients_Name = GetSingleStringValueField(AnsEnums.AnsFields.Clients_Name);
            F_Controller_Contact = GetSingleStringValueField(AnsEnums.AnsFields.Controller_Contact);
            F_Alternate_Phone_Number = GetSingleStringValueField(AnsEnums.AnsFields.Alternate_Phone_Number);
            F_CustomerAgreedEarliestDateTime = GetSingleDateTimeValueField(AnsEnums.AnsFields.Customer_Agreed_Earliest_Date_Time);
            F_CustomerAgreedLatestDateTime = GetSingleDateTimeValueField(AnsEnums.AnsFields.Customer_Agreed_Latest_Date_Time);
            F_Delay_Recall_Time = GetSingleStringValueField(AnsEnums.AnsFields.Delay_Recall_Time);
            F_DeliverToLatLon = GetLatLonDetailsValueField(AnsEnums.AnsFields.Deliver_To_Lat_Lon);
            F_Deliver_To = GetMultiLineStringValueField(AnsEnums.AnsFields.Deliver_To);
            F_Destination_Postcode = GetSingleStringValueField(AnsEnums.AnsFields.Destination_Postcode);
            F_Drivers_Location = GetSingleStringValueField(AnsEnums.AnsFields.Drivers_Location);
            F_Main_Phone_Number = GetSingleStringValueField(AnsEnums.AnsFields.Main_Phone_Number);
            // The fault code and its description come back as one composite value rather than as
            // two strings.
            F_FaultCodeAndDescription = GetFaultDetailsValueField(AnsEnums.AnsFields.Fault_Code_And_Description);
            F_FuelType = GetSingleStringValueField(AnsEnums.AnsFields.Fuel_Type);
            F_Engine_And_FuelType = GetSingleStringValueField(AnsEnums.AnsFields.Engine_And_Fuel_Type);
            // The job date goes through the date-time getter and the job time through the time
            // getter. The two entries stay separate, as they do on output.
            F_JobDate = GetSingleDateTimeValueField(AnsEnums.AnsFields.Job_Date);
            F_JobTime = GetSingleTimeField(AnsEnums.AnsFields.Job_Time);
            F_Job_No = GetSingleStringValueField(AnsEnums.AnsFields.Job_No);
            F_Location = GetMultiLineStringValueField(AnsEnums.AnsFields.Location);
            F_LocationLatLon = GetLatLonDetailsValueField(AnsEnums.AnsFields.Location_Lat_Lon);
            F_Location_Of_Keys = GetSingleStringValueField(AnsEnums.AnsFields.Location_Of_Keys);
            F_Location_Postcode = GetSingleStringValueField(AnsEnums.AnsFields.Location_Postcode);
            F_Membership_Number = GetSingleStringValueField(AnsEnums.AnsFields.Membership_Number);
            F_No_Of_Doors = GetSingleStringValueField(AnsEnums.AnsFields.No_Of_Doors);
            F_Notes_First_Line = GetMultiLineStringValueField(AnsEnums.AnsFields.Notes_First_Line);
            F_Odometer_Reading = GetSingleStringValueField(AnsEnums.AnsFields.Odometer_Reading);
            F_OnSceneRequired = GetSingleBoolValueField(AnsEnums.AnsFields.On_Scene_Required);
            F_PeopleOnBoard = GetPeopleOnBoardDetailsValueField(AnsEnums.AnsFields.People_On_Board);
            F_Prebook_Detail = GetSingleStringValueField(AnsEnums.AnsFields.Prebook_Detail);
            F_Prebook_Reason = GetPrebookDetailsValueField(AnsEnums.AnsFields.Prebook_Reason);
            F_PriorityFlag = GetSingleBoolValueField(AnsEnums.AnsFields.Priority_Flag);
            // The priority reason is converted to the Priority_Reason_Codes enum by its own
            // getter, separately from the boolean priority flag read just before it.
            F_PriorityReason = GetPriorityReasonTypeValueField(AnsEnums.AnsFields.Priority_Reason);
            F_Priority_Detail = GetSingleStringValueField(AnsEnums.AnsFields.Priority_Detail);
            F_Quoted_Price = GetSingleStringValueField(AnsEnums.AnsFields.Quoted_Price);
            F_RebookPermittedFlag = GetSingleBoolValueField(AnsEnums.AnsFields.Rebook_Permitted_Flag);
            F_Remarks_First_Line = GetMultiLineStringValueField(AnsEnums.AnsFields.Remarks_First_Line);
            F_Sender_Name = GetSingleStringValueField(AnsEnums.AnsFields.Sender_Name);
            F_Sender_Station_Id = GetSingleStringValueField(AnsEnums.AnsFields.Sender_Station_Id);
            F_Sender_Station_Name = GetSingleStringValueField(AnsEnums.AnsFields.Sender_Station_Name);
            F_SpecialNeedsFlag = GetSingleBoolValueField(AnsEnums.AnsFields.Special_Needs);
            F_SpeedoReadingRequiredFlag = GetSingleBoolValueField(AnsEnums.AnsFields.Speedo_Reading_Required_Flag);
            F_Symptom = GetSingleStringValueField(AnsEnums.AnsFields.Symptom);
            F_Tow_Type = GetSingleStringValueField(AnsEnums.AnsFields.Tow_Type);
            F_TowedItemAxleType = GetSingleStringValueField(AnsEnums.AnsFields.Towed_Item_Axle_Type);
            F_Towed_Item_Height = GetSingleStringValueField(AnsEnums.AnsFields.Towed_Item_Height);
            F_Towed_Item_Length = GetSingleStringValueField(AnsEnums.AnsFields.Towed_Item_Length);
            F_Towed_Item_Load_Description = GetSingleStringValueField(AnsEnums.AnsFields.Towed_Item_Load_Description);
            F_Towed_Item_Weight = GetSingleStringValueField(AnsEnums.AnsFields.Towed_Item_Weight);
            F_Towed_Item_Width = GetSingleStringValueField(AnsEnums.AnsFields.Towed_Item_Width);
            F_TowingFlag = GetSingleBoolValueField(AnsEnums.AnsFields.Towing_Flag);
            F_Trailer_Type = GetSingleStringValueField(AnsEnums.AnsFields.Trailer_Type);
            F_TransmissionType = GetTransmissionTypeValueField(AnsEnums.AnsFields.Transmission_Type);
            F_VAT_Number = GetSingleStringValueField(AnsEnums.AnsFields.VAT_Number);
            F_Vehicle_Category = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Category);
            F_Vehicle_Colour = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Colour);
            F_Vehicle_Contents = GetMultiLineStringValueField(AnsEnums.AnsFields.Vehicle_Contents);
            F_Vehicle_Gross_Mass = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Gross_Mass);
            F_Vehicle_Height = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Height);
            F_Vehicle_Length = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Length);
            F_Vehicle_Make = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Make);
            F_Vehicle_Model = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Model);
            F_Vehicle_Registration = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Registration);
            F_Vehicle_Width = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Width);
            F_Vehicle_Year_Of_Registration = GetSingleStringValueField(AnsEnums.AnsFields.Year_Of_Registration);
            // Ring-on-approach minutes share the int getter with the elapsed-time fields.
            F_Ring_On_Approach_Minutes = GetSingleIntValueField(AnsEnums.AnsFields.Ring_On_Approach_Minutes);
            F_VCRF_Email_Address = GetSingleStringValueField(AnsEnums.AnsFields.VCRF_Email_Address);
            F_Vehicle_VIN = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_VIN);
            // Symptom code and description are read as one composite value, apart from the plain
            // F_Symptom text read earlier.
            F_Symptom_Code_And_Description = GetSymptomDetailsValueField(AnsEnums.AnsFields.Symptom_Code_And_Description);
            
            //set decimal fields
            // The parsed accuracy is converted to double for storage; a missing field stays null
            // rather than becoming zero.
            F_Location_Lat_Lon_Accuracy = (double?)GetSingleDecimalValueField(AnsEnums.AnsFields.Location_Lat_Lon_Accuracy);
            F_Destination_Lat_Lon_Accuracy = (double?)GetSingleDecimalValueField(AnsEnums.AnsFields.Destination_Lat_Lon_Accuracy);
        }
        
        /// <summary>
        /// Checks the parsed text itself by reading from MessageFields, not from the F_ members, so
        /// it reflects what arrived in the message. The job number is mandatory, and a non-empty
        /// VCRF email may be at most 400 characters long.
        /// </summary>
        protected override void Validate()
        {
            // A missing job number and an empty one fail alike.
            if (string.IsNullOrEmpty(GetSingleStringValueField(AnsEnums.AnsFields.Job_No)))
            {
                throw new Exception("Job number field is mandatory, cannot parse Job message");
            }

            string email = GetSingleStringValueField(AnsEnums.AnsFields.VCRF_Email_Address);
            if (!string.IsNullOrEmpty(email))
            {
                // The limit covers the whole string, separators included. For example, several
                // addresses joined with semicolons to a total of 401 characters throw, while 400
                // characters pass. A null or empty email skips this check entirely.
                if (email.Length > 400)
                {
                    throw new Exception("VCRF Email address is limited to 400 characters (separate email addresses with ;), cannot parse Job message");
                }
            }
        }

        /// <summary>
        /// Rebuilds MessageFields from the current F_ members. Clearing first means the list holds
        /// only what this call adds, so entries left by parsing or by an earlier build are
        /// discarded, including any field kinds that have no member in this class.
        /// </summary>
        public override void AddMessageFields()
        {
            MessageFields.Clear();
            AddMessageField(AnsEnums.AnsFields.Vehicle_Used, F_Vehicle_Used);
            AddMessageField(AnsEnums.AnsFields.Dispatch_Time, F_Dispatch_Time);
            AddMessageField(AnsEnums.AnsFields.ETA, F_ETA);
            // ETA date and time are written as two-digit day, month and year, then a comma, then
            // 24-hour hours and minutes, so an evening time such as 21:05 appears after the comma
            // as 21:05.
            AddMessageField(AnsEnums.AnsFields.ETA_Date_Time, F_ETA_Date_Time, "dd/MM/yy,HH:mm"); //standardise on the dd/MM/yy,HH:mm format
            AddMessageField(AnsEnums.AnsFields.At_Scene_Time_Elapsed, F_At_Scene_Time_Elapsed);
            AddMessageField(AnsEnums.AnsFields.Clear_Time_Elapsed, F_Clear_Time_Elapsed);
            AddMessageField(AnsEnums.AnsFields.Clear_Time, F_Clear_Time);
            AddMessageField(AnsEnums.AnsFields.Recovery_Driver, F_Recovery_Driver);
            AddMessageField(AnsEnums.AnsFields.Agent_Number, F_Agent_Number);
            AddMessageField(AnsEnums.AnsFields.UNKNOWN, F_UNKNOWN);
            AddMessageField(AnsEnums.AnsFields.Authorisation_Number, F_Authorisation_Number);
            AddMessageField(AnsEnums.AnsFields.Authorised_Cost, F_Authorised_Cost);
            AddMessageField(AnsEnums.AnsFields.Authorised_Miles, F_Authorised_Miles);
            AddMessageField(AnsEnums.AnsFields.Axle_Type, F_AxleType);
            // Uses the same date pattern as the ETA entry above, but with a space instead of a
            // comma before the time.
            AddMessageField(AnsEnums.AnsFields.Call_Received_Time, F_CallReceived_DateTime, "dd/MM/yy HH:mm");
            AddMessageField(AnsEnums.AnsFields.Case_Number, F_Case_Number);
            AddMessageField(AnsEnums.AnsFields.Category_Of_Service, F_Category_Of_Service);
            AddMessageField(AnsEnums.AnsFields.Clear_Required, F_ClearRequired);
            AddMessageField(AnsEnums.AnsFields.Clients_Address, F_Clients_Address);
            AddMessageField(AnsEnums.AnsFields.Clients_Name, F_Clients_Name);
            AddMessageField(AnsEnums.AnsFields.Controller_Contact, F_Controller_Contact);
            AddMessageField(AnsEnums.AnsFields.Alternate_Phone_Number, F_Alternate_Phone_Number);
            // No format is passed for the customer-agreed window, so these values use whatever
            // default the date-time overload of AddMessageField applies.
            AddMessageField(AnsEnums.AnsFields.Customer_Agreed_Earliest_Date_Time, F_CustomerAgreedEarliestDateTime);
            AddMessageField(AnsEnums.AnsFields.Customer_Agreed_Latest_Date_Time, F_CustomerAgreedLatestDateTime);
            AddMessageField(AnsEnums.AnsFields.Delay_Recall_Time, F_Delay_Recall_Time);
            AddMessageField(AnsEnums.AnsFields.Deliver_To_Lat_Lon, F_DeliverToLatLon);
            AddMessageField(AnsEnums.AnsFields.Deliver_To, F_Deliver_To);
            AddMessageField(AnsEnums.AnsFields.Destination_Postcode, F_Destination_Postcode);
            AddMessageField(AnsEnums.AnsFields.Drivers_Location, F_Drivers_Location);
            AddMessageField(AnsEnums.AnsFields.Main_Phone_Number, F_Main_Phone_Number);
            AddMessageField(AnsEnums.AnsFields.Fault_Code_And_Description, F_FaultCodeAndDescription);
            AddMessageField(AnsEnums.AnsFields.Fuel_Type, F_FuelType);
            AddMessageField(AnsEnums.AnsFields.Engine_And_Fuel_Type, F_Engine_And_FuelType);
            // The format covers day, month and year only; the time of day goes out separately as
            // the Job_Time entry on the next line.
            AddMessageField(AnsEnums.AnsFields.Job_Date, F_JobDate, "dd/MM/yy");
            AddMessageField(AnsEnums.AnsFields.Job_Time, F_JobTime);
            AddMessageField(AnsEnums.AnsFields.Job_No, F_Job_No);
            AddMessageField(AnsEnums.AnsFields.Location, F_Location);
            AddMessageField(AnsEnums.AnsFields.Location_Lat_Lon, F_LocationLatLon);
            AddMessageField(AnsEnums.AnsFields.Location_Of_Keys, F_Location_Of_Keys);
            AddMessageField(AnsEnums.AnsFields.Location_Postcode, F_Location_Postcode);
            AddMessageField(AnsEnums.AnsFields.Membership_Number, F_Membership_Number);
            AddMessageField(AnsEnums.AnsFields.No_Of_Doors, F_No_Of_Doors);
            AddMessageField(AnsEnums.AnsFields.Notes_First_Line, F_Notes_First_Line);
            AddMessageField(AnsEnums.AnsFields.Odometer_Reading, F_Odometer_Reading);
            AddMessageField(AnsEnums.AnsFields.On_Scene_Required, F_OnSceneRequired);
            AddMessageField(AnsEnums.AnsFields.People_On_Board, F_PeopleOnBoard);
            AddMessageField(AnsEnums.AnsFields.Prebook_Detail, F_Prebook_Detail);
            AddMessageField(AnsEnums.AnsFields.Prebook_Reason, F_Prebook_Reason);
            AddMessageField(AnsEnums.AnsFields.Priority_Flag, F_PriorityFlag);
            AddMessageField(AnsEnums.AnsFields.Priority_Reason, F_PriorityReason);
            AddMessageField(AnsEnums.AnsFields.Priority_Detail, F_Priority_Detail);
            AddMessageField(AnsEnums.AnsFields.Quoted_Price, F_Quoted_Price);
            AddMessageField(AnsEnums.AnsFields.Rebook_Permitted_Flag, F_RebookPermittedFlag);
            AddMessageField(AnsEnums.AnsFields.Remarks_First_Line, F_Remarks_First_Line);
            AddMessageField(AnsEnums.AnsFields.Sender_Name, F_Sender_Name);
            AddMessageField(AnsEnums.AnsFields.Sender_Station_Id, F_Sender_Station_Id);
            AddMessageField(AnsEnums.AnsFields.Sender_Station_Name, F_Sender_Station_Name);
            AddMessageField(AnsEnums.AnsFields.Special_Needs, F_SpecialNeedsFlag);
            AddMessageField(AnsEnums.AnsFields.Speedo_Reading_Required_Flag, F_SpeedoReadingRequiredFlag);
            AddMessageField(AnsEnums.AnsFields.Symptom, F_Symptom);
            AddMessageField(AnsEnums.AnsFields.Tow_Type, F_Tow_Type);
            AddMessageField(AnsEnums.AnsFields.Towed_Item_Axle_Type, F_TowedItemAxleType);
            AddMessageField(AnsEnums.AnsFields.Towed_Item_Height, F_Towed_Item_Height);
            AddMessageField(AnsEnums.AnsFields.Towed_Item_Length, F_Towed_Item_Length);
            AddMessageField(AnsEnums.AnsFields.Towed_Item_Load_Description, F_Towed_Item_Load_Description);
            AddMessageField(AnsEnums.AnsFields.Towed_Item_Weight, F_Towed_Item_Weight);
            AddMessageField(AnsEnums.AnsFields.Towed_Item_Width, F_Towed_Item_Width);
            AddMessageField(AnsEnums.AnsFields.Towing_Flag, F_TowingFlag);
            AddMessageField(AnsEnums.AnsFields.Trailer_Type, F_Trailer_Type);
            AddMessageField(AnsEnums.AnsFields.Transmission_Type, F_TransmissionType);
            AddMessageField(AnsEnums.AnsFields.VAT_Number, F_VAT_Number);
            AddMessageField(AnsEnums.AnsFields.Vehicle_Category, F_Vehicle_Category);
            AddMessageField(AnsEnums.AnsFields.Vehicle_Colour, F_Vehicle_Colour);
            AddMessageField(AnsEnums.AnsFields.Vehicle_Contents, F_Vehicle_Contents);
            AddMessageField(AnsEnums.AnsFields.Vehicle_Gross_Mass, F_Vehicle_Gross_Mass);
            AddMessageField(AnsEnums.AnsFields.Vehicle_Height, F_Vehicle_Height);
            AddMessageField(AnsEnums.AnsFields.Vehicle_Length, F_Vehicle_Length);
            AddMessageField(AnsEnums.AnsFields.Vehicle_Make, F_Vehicle_Make);
            AddMessageField(AnsEnums.AnsFields.Vehicle_Model, F_Vehicle_Model);
            AddMessageField(AnsEnums.AnsFields.Vehicle_Registration, F_Vehicle_Registration);
            AddMessageField(AnsEnums.AnsFields.Vehicle_Width, F_Vehicle_Width);
            AddMessageField(AnsEnums.AnsFields.Year_Of_Registration, F_Vehicle_Year_Of_Registration);
            AddMessageField(AnsEnums.AnsFields.Ring_On_Approach_Minutes, F_Ring_On_Approach_Minutes);
            AddMessageField(AnsEnums.AnsFields.Images_Required, F_Images_Required);
            // The accuracies go out as doubles, although PopulateFields reads them through the
            // decimal getter.
            AddMessageField(AnsEnums.AnsFields.Location_Lat_Lon_Accuracy, F_Location_Lat_Lon_Accuracy);
            AddMessageField(AnsEnums.AnsFields.Destination_Lat_Lon_Accuracy, F_Destination_Lat_Lon_Accuracy);
            AddMessageField(AnsEnums.AnsFields.VCRF_Email_Address, F_VCRF_Email_Address);
            AddMessageField(AnsEnums.AnsFields.Vehicle_VIN, F_Vehicle_VIN);
            AddMessageField(AnsEnums.AnsFields.Symptom_Code_And_Description, F_Symptom_Code_And_Description);
        }
        
        /// <summary>
        /// Rebuilds the field list before rendering, so the text always reflects the F_ members as
        /// they stand at the time of this call. Calling it again rebuilds the list again.
        /// </summary>
        public override string BuildMessageText()
        {
            AddMessageFields();
            return GetMessageText(false);
        }

        /// <summary>
        /// Same as BuildMessageText, except that it passes true instead of false to GetMessageText.
        /// </summary>
        public override string BuildMessageTextWithoutHeader()
        {
            AddMessageFields();
            return GetMessageText(true);
        }
    }
}
