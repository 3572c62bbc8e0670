/*
 * Holds one update message as typed, nullable properties and converts it to and from the text form
 * through the inherited field list. Reading a message goes through FromText: ParseTextIntoFields
 * fills MessageFields, PopulateFields copies each field into its property using a getter matched
 * to the field's type, and Validate may then run. Building a message runs the other way: after the
 * properties are set, AddMessageFields empties MessageFields and refills it from the properties,
 * and GetMessageText renders the list with or without the header. MessageFields is the one piece
 * of state both directions share, so it must be parsed before PopulateFields runs and rebuilt
 * before any text is produced.
 */
using System;
using System.Collections.Generic;
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Parser;
using AnsStructures = Apex.ANS.AnsInterface.AnsStructures;

namespace Apex.ANS.AnsInterface.Messages
{
    /// <summary>
    /// Every message-specific value is a nullable property named with an F_ prefix. Each property
    /// is paired with one AnsEnums.AnsFields member, which is used both when reading in
    /// PopulateFields and when writing in AddMessageFields.
    /// </summary>
    public class JobUpdateMessage : BaseAnsMessage
    {
        /// <summary>
        /// Read from the ATA_Date_Time field. When written, it is formatted as "dd/MM/yy,HH:mm",
        /// with a comma between date and time.
        /// </summary>
        public DateTime? F_ATA { get; set; }
        /// <summary>
        /// Whole-number fields like this one are read with GetSingleIntValueField and written back
        /// as the int? itself, with no format string.
        /// </summary>
        public int? F_At_Scene_Time_Elapsed { get; set; }
        /// <summary>
        /// Structured value parsed by GetCustomerOutcomeDetailsValueField and passed back to
        /// AddMessageField as the struct, so the code-and-description layout is handled by the base
        /// class and not here.
        /// </summary>
        public AnsStructures.CustomerOutcomeDetails? F_Customer_Outcome_Code_And_Description { get; set; }
        /// <summary>
        /// Time-of-day values stored as TimeSpan are read with GetSingleTimeField and written with
        /// no explicit format, unlike the DateTime properties below.
        /// </summary>
        public TimeSpan? F_Dispatch_Time { get; set; }
        public TimeSpan? F_ETA { get; set; }
        public int? F_ETA_Elapsed { get; set; }
        /// <summary>
        /// Carried like any other single string, under the AnsFields.UNKNOWN key, in both
        /// directions.
        /// </summary>
        public string F_UNKNOWN { get; set; }
        public AnsEnums.Rebook_Reason_Codes? F_Rebook_Reason { get; set; }
        public string F_Recovery_Driver { get; set; }
        public string F_Subcontractor_Name { get; set; }
        /// <summary>
        /// The property name differs from its wire field: it is read from and written to
        /// AnsFields.Second_Resource_Required_Flag, not a field named Subsequent.
        /// </summary>
        public bool? F_Subsequent_Resource_Required_Flag { get; set; }
        public string F_Subsequent_Resource_Reason { get; set; }
        /// <summary>
        /// Coordinates are parsed by GetLatLonDetailsValueField, as are LocationLatLon and
        /// DeliverToLatLon.
        /// </summary>
        public AnsStructures.LatLonCoordinates? F_Technician_Location { get; set; }
        public TimeSpan? F_Time_Technician_Notified { get; set; }
        public TimeSpan? F_Time_Technician_Accepted { get; set; }
        public string F_Vehicle_Used { get; set; }
        /// <summary>
        /// Amounts, mileages, measurements and counts such as this one are kept as raw strings, so
        /// their text goes through without numeric parsing.
        /// </summary>
        public string F_Quoted_Price { get; set; }
        public string F_Authorised_Miles { get; set; }
        public string F_Authorised_Cost { get; set; }
        public string F_Authorisation_Number { get; set; }
        public string F_VAT_Number { get; set; }
        public string F_Agent_Number { get; set; }
        /// <summary>
        /// Holds only the date part: it is written with "dd/MM/yy", and the time travels separately
        /// in F_JobTime.
        /// </summary>
        public DateTime? F_JobDate { get; set; }
        public TimeSpan? F_JobTime { get; set; }
        public string F_Job_No { get; set; }
        public string F_Case_Number { get; set; }
        /// <summary>
        /// Written with "dd/MM/yy HH:mm", which puts a space between date and time, where the other
        /// date-times below use a comma.
        /// </summary>
        public DateTime? F_CallReceivedTime { get; set; }
        public string F_Membership_Number { get; set; }
        public string F_Clients_Name { get; set; }
        /// <summary>
        /// Read with GetMultiLineStringValueField. The same getter is used for Deliver_To,
        /// Location, Notes_First_Line, Remarks_First_Line and Vehicle_Contents; every other string
        /// property uses the single-value getter.
        /// </summary>
        public string F_Clients_Address { get; set; }
        public string F_Vehicle_Category { get; set; }
        public string F_Vehicle_Registration { get; set; }
        public string F_Odometer_Reading { get; set; }
        /// <summary>
        /// Parsed into the TransmissionTypes enum by GetTransmissionTypeValueField and written back
        /// as the enum value.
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
        /// <summary>
        /// Both customer-agreed DateTime values are written without a format string, so they take
        /// whatever default AddMessageField applies to DateTime.
        /// </summary>
        public DateTime? F_CustomerAgreedEarliestDateTime { get; set; }
        public DateTime? F_CustomerAgreedLatestDateTime { get; set; }
        public bool? F_RebookPermittedFlag { get; set; }
        public bool? F_PriorityFlag { get; set; }
        /// <summary>
        /// Parsed into the Priority_Reason_Codes enum, separate from the free-text
        /// F_Priority_Detail.
        /// </summary>
        public AnsEnums.Priority_Reason_Codes? F_PriorityReason { get; set; }
        public string F_Priority_Detail { get; set; }
        public string F_Destination_Postcode { get; set; }
        public string F_AxleType { get; set; }
        public string F_No_Of_Doors { get; set; }
        /// <summary>
        /// Mapped to AnsEnums.AnsFields.Year_Of_Registration, whose name lacks the Vehicle prefix.
        /// </summary>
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
        /// <summary>
        /// Structured reason from GetPrebookDetailsValueField, with the free-text detail held apart
        /// in F_Prebook_Detail.
        /// </summary>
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
        public int? F_Ring_On_Approach_Minutes { get; set; }
        /// <summary>
        /// Held as a byte but widened to int? when written. For example, a count of 3 reaches
        /// AddMessageField as the int 3.
        /// </summary>
        public Byte? F_Image_Count { get; set; }
        public string F_Supporting_Text_for_Updated_ETA_or_ETC { get; set; }
        /// <summary>
        /// Read through GetSingleDecimalValueField and converted to double?, so 51.5m becomes 51.5;
        /// null stays null through the cast.
        /// </summary>
        public double? F_Location_Lat_Lon_Accuracy { get; set; }
        public double? F_Destination_Lat_Lon_Accuracy { get; set; }
        /// <summary>
        /// This and the other *_Date_Time properties down to ETC_Date_Time are written as
        /// "dd/MM/yy,HH:mm". That is two digits each for day, month and year, a comma, then 24-hour
        /// hours and minutes.
        /// </summary>
        public DateTime? F_ETA_Date_Time { get; set; }
        public DateTime? F_Technician_Notified_Date_Time { get; set; }
        public DateTime? F_Technician_Accepted_Date_Time { get; set; }
        public DateTime? F_On_Route_Date_Time { get; set; }
        public DateTime? F_Clear_Date_Time { get; set; }
        public DateTime? F_Complete_Date_Time { get; set; }
        public string F_Vehicle_VIN { get; set; }
        public DateTime? F_ETC_Date_Time { get; set; }
        public AnsStructures.SymptomDetails? F_Symptom_Code_And_Description { get; set; }
        /// <summary>
        /// Byte-sized like F_Image_Count, and likewise widened to int? when written.
        /// </summary>
        public Byte? F_Resource_Index { get; set; }

        /// <summary>
        /// Constructor, inits the message type enum
        /// </summary>
        public JobUpdateMessage()
        {
            // MessageFields is not created here. FromText relies on ParseTextIntoFields to fill it
            // before PopulateFields reads it.
            this.MessageType = AnsEnums.MessageTypes.Update;
        }

        /// <summary>
        /// Factory for received text: it checks for input, parses, copies fields into properties
        /// and optionally validates, throwing on the first failure.
        /// </summary>
        public static JobUpdateMessage FromText(string messageText, bool validateMessageText)
        {

            // Null and empty text are rejected up front with a plain Exception, before any object
            // is built.
            if (string.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message Text is empty, cannot populate fields");
            }
            JobUpdateMessage jobUpdateMessage = new JobUpdateMessage();
            // Parsing must come first, because PopulateFields throws when MessageFields is null or
            // empty.
            jobUpdateMessage.ParseTextIntoFields(messageText);
            jobUpdateMessage.PopulateFields();

            // Only when the caller asks does the Job_No check run; otherwise a message without a
            // job number is returned as parsed.
            if (validateMessageText)
            {
                jobUpdateMessage.Validate();
            }

            return jobUpdateMessage;
        }

        /// <summary>
        /// This method will parse the passed in messageString adding message Header and Footer when not already present
        /// </summary>
        /// <param name="messageText">should contain the ANS job message</param>
        /// <returns>returns populated ANS object</returns>
        public static JobUpdateMessage FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText, string sourceAnsNodeId, string destAnsNodeId)
        {
            // The empty check has to run here, before the header is added, because the added
            // header would make the text non-empty and let it pass the same check inside FromText.
            if (string.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message Text is empty, cannot populate fields");
            }

            // AddMessageHeaderIfNotExists uses the two node ids only to build a header when the
            // text lacks one.
            messageText = AnsMessageParser.AddMessageHeaderIfNotExists(messageText, sourceAnsNodeId, destAnsNodeId);

            // From here the steps are the same as a direct FromText call, including the repeated
            // empty check and optional validation.
            return JobUpdateMessage.FromText(messageText, validateMessageText);
        }

        /// <summary>
        /// For message creation (after setting object properties) (or for other non message factory type use)
        /// </summary>
        public JobUpdateMessage(string sourceNodeId, string destNodeId, string messageTypeIdentifier, string softwareVersion)
        {
            // Unlike the parameterless constructor, this one creates MessageFields, so the Clear
            // call at the start of AddMessageFields has a list to work on when BuildMessageText is
            // called.
            this.MessageType = AnsEnums.MessageTypes.Update;
            this.MessageFields = new List<MessageField>();
            // The node ids, type identifier and software version are stored on base members for
            // use when the message text is produced.
            this.SourceNodeId = sourceNodeId;
            this.DestinationNodeId = destNodeId;
            this.MessageTypeIdentifier = messageTypeIdentifier;
            this.SoftwareVersion = softwareVersion;
        }

        /// <summary>
        /// Copies every known field from the parsed list into its typed property. The getter chosen
        /// for each line sets how that field's text is converted.
        /// </summary>
        protected override void PopulateFields()
        {
            // Precondition: ParseTextIntoFields must already have produced at least one field, so
            // calling this on a newly built message throws.
            if ((this.MessageFields == null) || (this.MessageFields.Count == 0))
            {
                throw new Exception("Message text has not been parsed, cannot populate fields");
            }

            // Each assignment replaces the property, so values set on the object before this call
            // are overwritten by what the getter returns.
            this.F_Agent_Number = GetSingleStringValueField(AnsEnums.AnsFields.Agent_Number);
            this.F_Authorisation_Number = GetSingleStringValueField(AnsEnums.AnsFields.Authorisation_Number);
            this.F_Authorised_Cost = GetSingleStringValueField(AnsEnums.AnsFields.Authorised_Cost);
            this.F_Authorised_Miles = GetSingleStringValueField(AnsEnums.AnsFields.Authorised_Miles);
            this.F_AxleType = GetSingleStringValueField(AnsEnums.AnsFields.Axle_Type);
            // Call_Received_Time, Job_Date and the date-time fields below all use the same
            // DateTime getter, although each is written back with its own format.
            this.F_CallReceivedTime = GetSingleDateTimeValueField(AnsEnums.AnsFields.Call_Received_Time);
            this.F_Case_Number = GetSingleStringValueField(AnsEnums.AnsFields.Case_Number);
            this.F_Category_Of_Service = GetSingleStringValueField(AnsEnums.AnsFields.Category_Of_Service);
            this.F_ClearRequired = GetSingleBoolValueField(AnsEnums.AnsFields.Clear_Required);
            // Multi-line fields use a different getter from single-line ones; changing a field
            // between the two kinds means changing this line and keeping the write side in step.
            this.F_Clients_Address = GetMultiLineStringValueField(AnsEnums.AnsFields.Clients_Address);
            this.F_Clients_Name = GetSingleStringValueField(AnsEnums.AnsFields.Clients_Name);
            this.F_Controller_Contact = GetSingleStringValueField(AnsEnums.AnsFields.Controller_Contact);

            this.F_Alternate_Phone_Number = GetSingleStringValueField(AnsEnums.AnsFields.Alternate_Phone_Number);
            this.F_CustomerAgreedEarliestDateTime = GetSingleDateTimeValueField(AnsEnums.AnsFields.Customer_Agreed_Earliest_Date_Time);
            this.F_CustomerAgreedLatestDateTime = GetSingleDateTimeValueField(AnsEnums.AnsFields.Customer_Agreed_Latest_Date_Time);
            this.F_Delay_Recall_Time = GetSingleStringValueField(AnsEnums.AnsFields.Delay_Recall_Time);
            this.F_DeliverToLatLon = GetLatLonDetailsValueField(AnsEnums.AnsFields.Deliver_To_Lat_Lon);
            this.F_Deliver_To = GetMultiLineStringValueField(AnsEnums.AnsFields.Deliver_To);
            this.F_Destination_Postcode = GetSingleStringValueField(AnsEnums.AnsFields.Destination_Postcode);
            this.F_Drivers_Location = GetSingleStringValueField(AnsEnums.AnsFields.Drivers_Location);
            this.F_Main_Phone_Number = GetSingleStringValueField(AnsEnums.AnsFields.Main_Phone_Number);
            this.F_FaultCodeAndDescription = GetFaultDetailsValueField(AnsEnums.AnsFields.Fault_Code_And_Description);
            this.F_FuelType = GetSingleStringValueField(AnsEnums.AnsFields.Fuel_Type);
            this.F_Engine_And_FuelType = GetSingleStringValueField(AnsEnums.AnsFields.Engine_And_Fuel_Type);
            this.F_JobDate = GetSingleDateTimeValueField(AnsEnums.AnsFields.Job_Date);
            this.F_JobTime = GetSingleTimeField(AnsEnums.AnsFields.Job_Time);
            this.F_Job_No = GetSingleStringValueField(AnsEnums.AnsFields.Job_No);
            this.F_Location = GetMultiLineStringValueField(AnsEnums.AnsFields.Location);
            this.F_Images_Required = GetSingleBoolValueField(AnsEnums.AnsFields.Images_Required);
            this.F_LocationLatLon = GetLatLonDetailsValueField(AnsEnums.AnsFields.Location_Lat_Lon);
            this.F_Location_Of_Keys = GetSingleStringValueField(AnsEnums.AnsFields.Location_Of_Keys);
            this.F_Location_Postcode = GetSingleStringValueField(AnsEnums.AnsFields.Location_Postcode);
            this.F_Membership_Number = GetSingleStringValueField(AnsEnums.AnsFields.Membership_Number);
            this.F_No_Of_Doors = GetSingleStringValueField(AnsEnums.AnsFields.No_Of_Doors);
            this.F_Notes_First_Line = GetMultiLineStringValueField(AnsEnums.AnsFields.Notes_First_Line);
            this.F_Odometer_Reading = GetSingleStringValueField(AnsEnums.AnsFields.Odometer_Reading);
            this.F_OnSceneRequired = GetSingleBoolValueField(AnsEnums.AnsFields.On_Scene_Required);
            this.F_PeopleOnBoard = GetPeopleOnBoardDetailsValueField(AnsEnums.AnsFields.People_On_Board);
            this.F_Prebook_Detail = GetSingleStringValueField(AnsEnums.AnsFields.Prebook_Detail);
            this.F_Prebook_Reason = GetPrebookDetailsValueField(AnsEnums.AnsFields.Prebook_Reason);
            this.F_PriorityFlag = GetSingleBoolValueField(AnsEnums.AnsFields.Priority_Flag);
            this.F_PriorityReason = GetPriorityReasonTypeValueField(AnsEnums.AnsFields.Priority_Reason);
            this.F_Priority_Detail = GetSingleStringValueField(AnsEnums.AnsFields.Priority_Detail);
            this.F_Quoted_Price = GetSingleStringValueField(AnsEnums.AnsFields.Quoted_Price);
            this.F_RebookPermittedFlag = GetSingleBoolValueField(AnsEnums.AnsFields.Rebook_Permitted_Flag);
            this.F_Remarks_First_Line = GetMultiLineStringValueField(AnsEnums.AnsFields.Remarks_First_Line);
            this.F_Sender_Name = GetSingleStringValueField(AnsEnums.AnsFields.Sender_Name);
            this.F_Sender_Station_Id = GetSingleStringValueField(AnsEnums.AnsFields.Sender_Station_Id);
            this.F_Sender_Station_Name = GetSingleStringValueField(AnsEnums.AnsFields.Sender_Station_Name);
            this.F_SpecialNeedsFlag = GetSingleBoolValueField(AnsEnums.AnsFields.Special_Needs);
            this.F_SpeedoReadingRequiredFlag = GetSingleBoolValueField(AnsEnums.AnsFields.Speedo_Reading_Required_Flag);
            this.F_Symptom = GetSingleStringValueField(AnsEnums.AnsFields.Symptom);
            this.F_Tow_Type = GetSingleStringValueField(AnsEnums.AnsFields.Tow_Type);
            this.F_TowedItemAxleType = GetSingleStringValueField(AnsEnums.AnsFields.Towed_Item_Axle_Type);
            this.F_Towed_Item_Height = GetSingleStringValueField(AnsEnums.AnsFields.Towed_Item_Height);
            this.F_Towed_Item_Length = GetSingleStringValueField(AnsEnums.AnsFields.Towed_Item_Length);
            this.F_Towed_Item_Load_Description = GetSingleStringValueField(AnsEnums.AnsFields.Towed_Item_Load_Description);
            this.F_Towed_Item_Weight = GetSingleStringValueField(AnsEnums.AnsFields.Towed_Item_Weight);
            this.F_Towed_Item_Width = GetSingleStringValueField(AnsEnums.AnsFields.Towed_Item_Width);
            this.F_TowingFlag = GetSingleBoolValueField(AnsEnums.AnsFields.Towing_Flag);
            this.F_Trailer_Type = GetSingleStringValueField(AnsEnums.AnsFields.Trailer_Type);
            this.F_TransmissionType = GetTransmissionTypeValueField(AnsEnums.AnsFields.Transmission_Type);
            this.F_VAT_Number = GetSingleStringValueField(AnsEnums.AnsFields.VAT_Number);
            this.F_Vehicle_Category = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Category);
            this.F_Vehicle_Colour = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Colour);
            this.F_Vehicle_Contents = GetMultiLineStringValueField(AnsEnums.AnsFields.Vehicle_Contents);
            this.F_Vehicle_Gross_Mass = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Gross_Mass);
            this.F_Vehicle_Height = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Height);
            this.F_Vehicle_Length = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Length);
            this.F_Vehicle_Make = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Make);
            this.F_Vehicle_Model = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Model);
            this.F_Vehicle_Registration = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Registration);
            this.F_Vehicle_Width = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Width);
            this.F_Vehicle_Year_Of_Registration = GetSingleStringValueField(AnsEnums.AnsFields.Year_Of_Registration);
            // The decimal result is converted explicitly to double?, which can change values whose
            // digits do not fit exactly in a double.
            this.F_Location_Lat_Lon_Accuracy = (double?)GetSingleDecimalValueField(AnsEnums.AnsFields.Location_Lat_Lon_Accuracy);
            this.F_Destination_Lat_Lon_Accuracy = (double?)GetSingleDecimalValueField(AnsEnums.AnsFields.Destination_Lat_Lon_Accuracy);

            this.F_ETA = GetSingleTimeField(AnsEnums.AnsFields.ETA);
            this.F_At_Scene_Time_Elapsed = GetSingleIntValueField(AnsEnums.AnsFields.At_Scene_Time_Elapsed);
            this.F_ETA_Elapsed = GetSingleIntValueField(AnsEnums.AnsFields.ETA_Elapsed);
            // The UNKNOWN field is copied like any named field, so its text survives a
            // read-then-write round trip.
            this.F_UNKNOWN = GetSingleStringValueField(AnsEnums.AnsFields.UNKNOWN);
            this.F_Dispatch_Time = GetSingleTimeField(AnsEnums.AnsFields.Dispatch_Time);
            // This reads the ATA_Date_Time field, matching the comma format used when it is
            // written.
            this.F_ATA = GetSingleDateTimeValueField(AnsEnums.AnsFields.ATA_Date_Time);
            this.F_Time_Technician_Notified = GetSingleTimeField(AnsEnums.AnsFields.Time_Technician_Notified);
            this.F_Time_Technician_Accepted = GetSingleTimeField(AnsEnums.AnsFields.Time_Technician_Accepted);
            this.F_Technician_Location  = GetLatLonDetailsValueField(AnsEnums.AnsFields.Technician_Location);
            this.F_Recovery_Driver = GetSingleStringValueField(AnsEnums.AnsFields.Recovery_Driver);
            this.F_Vehicle_Used = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_Used);

            this.F_Customer_Outcome_Code_And_Description = GetCustomerOutcomeDetailsValueField(AnsEnums.AnsFields.Customer_Outcome_Code_And_Description);
            this.F_Subcontractor_Name = GetSingleStringValueField(AnsEnums.AnsFields.Subcontractor_Name);
            this.F_Subsequent_Resource_Reason = GetSingleStringValueField(AnsEnums.AnsFields.Subsequent_Resource_Reason);
            // The property takes its value from Second_Resource_Required_Flag; it must match the
            // key used for it in AddMessageFields.
            this.F_Subsequent_Resource_Required_Flag = GetSingleBoolValueField(AnsEnums.AnsFields.Second_Resource_Required_Flag);
            this.F_Rebook_Reason = GetRebookReasonValueField(AnsEnums.AnsFields.Rebook_Reason);
            this.F_Ring_On_Approach_Minutes = GetSingleIntValueField(AnsEnums.AnsFields.Ring_On_Approach_Minutes);
            // Image_Count and Resource_Index are read with the byte getter, matching their Byte?
            // properties.
            this.F_Image_Count = GetSingleByteValueField(AnsEnums.AnsFields.Image_Count);
            this.F_Supporting_Text_for_Updated_ETA_or_ETC = GetSingleStringValueField(AnsEnums.AnsFields.Supporting_Text_for_Updated_ETA_or_ETC);
            this.F_ETA_Date_Time = GetSingleDateTimeValueField(AnsEnums.AnsFields.ETA_Date_Time);
            this.F_Technician_Notified_Date_Time = GetSingleDateTimeValueField(AnsEnums.AnsFields.Technician_Notified_Date_Time);
            this.F_Technician_Accepted_Date_Time = GetSingleDateTimeValueField(AnsEnums.AnsFields.Technician_Accepted_Date_Time);
            this.F_On_Route_Date_Time = GetSingleDateTimeValueField(AnsEnums.AnsFields.On_Route_Date_Time);
            this.F_Clear_Date_Time = GetSingleDateTimeValueField(AnsEnums.AnsFields.Clear_Date_Time);
            this.F_Complete_Date_Time = GetSingleDateTimeValueField(AnsEnums.AnsFields.Complete_Date_Time);
            this.F_Vehicle_VIN = GetSingleStringValueField(AnsEnums.AnsFields.Vehicle_VIN);
            this.F_ETC_Date_Time = GetSingleDateTimeValueField(AnsEnums.AnsFields.ETC_Date_Time);
            this.F_Symptom_Code_And_Description = GetSymptomDetailsValueField(AnsEnums.AnsFields.Symptom_Code_And_Description);
            this.F_Resource_Index = GetSingleByteValueField(AnsEnums.AnsFields.Resource_Index);
        }

        /// <summary>
        /// Checks the parsed field list, not the F_Job_No property, so it reflects the received
        /// text even if the property was changed afterwards.
        /// </summary>
        protected override void Validate()
        {
            // A missing or empty Job_No value counts as a failure, and the message is rejected
            // with a plain Exception.
            if (string.IsNullOrEmpty(this.GetSingleStringValueField(AnsEnums.AnsFields.Job_No)))
            {
                throw new Exception("Job number field is mandatory, cannot parse Job message");
            }
        }

        /// <summary>
        /// Rebuilds the outgoing field list from the current properties. Each call starts from an
        /// empty list, and every field is added in the order written here.
        /// </summary>
        public override void AddMessageFields()
        {
            // Clearing first makes repeated builds idempotent. Without it, a second
            // BuildMessageText call would append every field again.
            this.MessageFields.Clear();

            this.AddMessageField(AnsEnums.AnsFields.Agent_Number, this.F_Agent_Number);
            this.AddMessageField(AnsEnums.AnsFields.Authorisation_Number, this.F_Authorisation_Number);
            this.AddMessageField(AnsEnums.AnsFields.Authorised_Cost, this.F_Authorised_Cost);
            this.AddMessageField(AnsEnums.AnsFields.Authorised_Miles, this.F_Authorised_Miles);
            this.AddMessageField(AnsEnums.AnsFields.Axle_Type, this.F_AxleType);
            // The space-separated format here differs from the comma-separated format used for ATA
            // and the later date-time fields.
            this.AddMessageField(AnsEnums.AnsFields.Call_Received_Time, this.F_CallReceivedTime, @"dd/MM/yy HH:mm");
            this.AddMessageField(AnsEnums.AnsFields.Case_Number, this.F_Case_Number);
            this.AddMessageField(AnsEnums.AnsFields.Category_Of_Service, this.F_Category_Of_Service);
            this.AddMessageField(AnsEnums.AnsFields.Clear_Required, this.F_ClearRequired);
            this.AddMessageField(AnsEnums.AnsFields.Clients_Address, this.F_Clients_Address);
            this.AddMessageField(AnsEnums.AnsFields.Clients_Name, this.F_Clients_Name);
            this.AddMessageField(AnsEnums.AnsFields.Controller_Contact, this.F_Controller_Contact);
            this.AddMessageField(AnsEnums.AnsFields.Alternate_Phone_Number, this.F_Alternate_Phone_Number);
            this.AddMessageField(AnsEnums.AnsFields.Customer_Agreed_Earliest_Date_Time, this.F_CustomerAgreedEarliestDateTime);
            this.AddMessageField(AnsEnums.AnsFields.Customer_Agreed_Latest_Date_Time, this.F_CustomerAgreedLatestDateTime);
            this.AddMessageField(AnsEnums.AnsFields.Delay_Recall_Time, this.F_Delay_Recall_Time);
            // Structured and enum-typed values are passed as their typed values; AddMessageField
            // decides how to render each kind.
            this.AddMessageField(AnsEnums.AnsFields.Deliver_To_Lat_Lon, this.F_DeliverToLatLon);
            this.AddMessageField(AnsEnums.AnsFields.Deliver_To, this.F_Deliver_To);
            // Omitting this. on F_Destination_Postcode and the similar lines refers to the same
            // instance property, so those lines behave like the rest.
            this.AddMessageField(AnsEnums.AnsFields.Destination_Postcode, F_Destination_Postcode);
            this.AddMessageField(AnsEnums.AnsFields.Drivers_Location, F_Drivers_Location);
            this.AddMessageField(AnsEnums.AnsFields.Main_Phone_Number, this.F_Main_Phone_Number);
            this.AddMessageField(AnsEnums.AnsFields.Fault_Code_And_Description, this.F_FaultCodeAndDescription);
            this.AddMessageField(AnsEnums.AnsFields.Fuel_Type, this.F_FuelType);
            this.AddMessageField(AnsEnums.AnsFields.Engine_And_Fuel_Type, this.F_Engine_And_FuelType);

            // The date-only format pairs with F_JobTime on the next line, which carries the time
            // part separately.
            this.AddMessageField(AnsEnums.AnsFields.Job_Date, this.F_JobDate, @"dd/MM/yy");
            this.AddMessageField(AnsEnums.AnsFields.Job_Time, this.F_JobTime);
            this.AddMessageField(AnsEnums.AnsFields.Job_No, this.F_Job_No);
            this.AddMessageField(AnsEnums.AnsFields.Location, this.F_Location);
            this.AddMessageField(AnsEnums.AnsFields.Location_Lat_Lon, F_LocationLatLon);
            this.AddMessageField(AnsEnums.AnsFields.Location_Of_Keys, this.F_Location_Of_Keys);
            this.AddMessageField(AnsEnums.AnsFields.Location_Postcode, F_Location_Postcode);
            this.AddMessageField(AnsEnums.AnsFields.Membership_Number, this.F_Membership_Number);
            this.AddMessageField(AnsEnums.AnsFields.No_Of_Doors, this.F_No_Of_Doors);
            this.AddMessageField(AnsEnums.AnsFields.Notes_First_Line, this.F_Notes_First_Line);
            this.AddMessageField(AnsEnums.AnsFields.Odometer_Reading, this.F_Odometer_Reading);
            this.AddMessageField(AnsEnums.AnsFields.On_Scene_Required, this.F_OnSceneRequired);
            this.AddMessageField(AnsEnums.AnsFields.People_On_Board, this.F_PeopleOnBoard);
            this.AddMessageField(AnsEnums.AnsFields.Prebook_Detail, this.F_Prebook_Detail);
            this.AddMessageField(AnsEnums.AnsFields.Prebook_Reason, this.F_Prebook_Reason);
            this.AddMessageField(AnsEnums.AnsFields.Priority_Flag, this.F_PriorityFlag);
            this.AddMessageField(AnsEnums.AnsFields.Priority_Reason, this.F_PriorityReason);
            this.AddMessageField(AnsEnums.AnsFields.Priority_Detail, this.F_Priority_Detail);
            this.AddMessageField(AnsEnums.AnsFields.Quoted_Price, this.F_Quoted_Price);
            this.AddMessageField(AnsEnums.AnsFields.Rebook_Permitted_Flag, this.F_RebookPermittedFlag);
            this.AddMessageField(AnsEnums.AnsFields.Remarks_First_Line, this.F_Remarks_First_Line);
            this.AddMessageField(AnsEnums.AnsFields.Sender_Name, this.F_Sender_Name);
            this.AddMessageField(AnsEnums.AnsFields.Sender_Station_Id, this.F_Sender_Station_Id);
            this.AddMessageField(AnsEnums.AnsFields.Sender_Station_Name, this.F_Sender_Station_Name);
            this.AddMessageField(AnsEnums.AnsFields.Special_Needs, this.F_SpecialNeedsFlag);
            this.AddMessageField(AnsEnums.AnsFields.Speedo_Reading_Required_Flag, this.F_SpeedoReadingRequiredFlag);
            this.AddMessageField(AnsEnums.AnsFields.Symptom, this.F_Symptom);
            this.AddMessageField(AnsEnums.AnsFields.Tow_Type, this.F_Tow_Type);
            this.AddMessageField(AnsEnums.AnsFields.Towed_Item_Axle_Type, this.F_TowedItemAxleType);
            this.AddMessageField(AnsEnums.AnsFields.Towed_Item_Height, this.F_Towed_Item_Height);
            this.AddMessageField(AnsEnums.AnsFields.Towed_Item_Length, this.F_Towed_Item_Length);
            this.AddMessageField(AnsEnums.AnsFields.Towed_Item_Load_Description, this.F_Towed_Item_Load_Description);
            this.AddMessageField(AnsEnums.AnsFields.Towed_Item_Weight, this.F_Towed_Item_Weight);
            this.AddMessageField(AnsEnums.AnsFields.Towed_Item_Width, this.F_Towed_Item_Width);
            this.AddMessageField(AnsEnums.AnsFields.Towing_Flag, this.F_TowingFlag);
            this.AddMessageField(AnsEnums.AnsFields.Trailer_Type, this.F_Trailer_Type);
            this.AddMessageField(AnsEnums.AnsFields.Transmission_Type, this.F_TransmissionType);
            this.AddMessageField(AnsEnums.AnsFields.VAT_Number, this.F_VAT_Number);
            this.AddMessageField(AnsEnums.AnsFields.Vehicle_Category, this.F_Vehicle_Category);
            this.AddMessageField(AnsEnums.AnsFields.Vehicle_Colour, this.F_Vehicle_Colour);
            this.AddMessageField(AnsEnums.AnsFields.Vehicle_Contents, this.F_Vehicle_Contents);
            this.AddMessageField(AnsEnums.AnsFields.Vehicle_Gross_Mass, this.F_Vehicle_Gross_Mass);
            this.AddMessageField(AnsEnums.AnsFields.Vehicle_Height, this.F_Vehicle_Height);
            this.AddMessageField(AnsEnums.AnsFields.Vehicle_Length, this.F_Vehicle_Length);
            this.AddMessageField(AnsEnums.AnsFields.Vehicle_Make, this.F_Vehicle_Make);
            this.AddMessageField(AnsEnums.AnsFields.Vehicle_Model, this.F_Vehicle_Model);
            this.AddMessageField(AnsEnums.AnsFields.Vehicle_Registration, this.F_Vehicle_Registration);
            this.AddMessageField(AnsEnums.AnsFields.Vehicle_Width, this.F_Vehicle_Width);
            this.AddMessageField(AnsEnums.AnsFields.Year_Of_Registration, this.F_Vehicle_Year_Of_Registration);
            this.AddMessageField(AnsEnums.AnsFields.Supporting_Text_for_Updated_ETA_or_ETC, this.F_Supporting_Text_for_Updated_ETA_or_ETC);
            this.AddMessageField(AnsEnums.AnsFields.Symptom_Code_And_Description, this.F_Symptom_Code_And_Description);

            // Fields from here on cover timings, the technician and the outcome. They use the same
            // key-per-property pairing as the read side in PopulateFields.
            this.AddMessageField(AnsEnums.AnsFields.ETA, this.F_ETA);
            this.AddMessageField(AnsEnums.AnsFields.At_Scene_Time_Elapsed, this.F_At_Scene_Time_Elapsed);
            this.AddMessageField(AnsEnums.AnsFields.ETA_Elapsed, this.F_ETA_Elapsed);
            this.AddMessageField(AnsEnums.AnsFields.UNKNOWN, this.F_UNKNOWN);
            this.AddMessageField(AnsEnums.AnsFields.Dispatch_Time, this.F_Dispatch_Time);
            // Written in the same comma format that the later *_Date_Time fields use.
            this.AddMessageField(AnsEnums.AnsFields.ATA_Date_Time, this.F_ATA, @"dd/MM/yy,HH:mm");
            this.AddMessageField(AnsEnums.AnsFields.Time_Technician_Notified, this.F_Time_Technician_Notified);
            this.AddMessageField(AnsEnums.AnsFields.Time_Technician_Accepted, this.F_Time_Technician_Accepted);
            this.AddMessageField(AnsEnums.AnsFields.Technician_Location, this.F_Technician_Location);
            this.AddMessageField(AnsEnums.AnsFields.Recovery_Driver, this.F_Recovery_Driver);
            this.AddMessageField(AnsEnums.AnsFields.Vehicle_Used, this.F_Vehicle_Used);
            this.AddMessageField(AnsEnums.AnsFields.Customer_Outcome_Code_And_Description, this.F_Customer_Outcome_Code_And_Description);
            this.AddMessageField(AnsEnums.AnsFields.Subcontractor_Name, this.F_Subcontractor_Name);
            // Must use the same key PopulateFields reads, or the flag would not survive a round
            // trip.
            this.AddMessageField(AnsEnums.AnsFields.Second_Resource_Required_Flag, this.F_Subsequent_Resource_Required_Flag);
            this.AddMessageField(AnsEnums.AnsFields.Subsequent_Resource_Reason, this.F_Subsequent_Resource_Reason);
            this.AddMessageField(AnsEnums.AnsFields.Rebook_Reason, this.F_Rebook_Reason);
            this.AddMessageField(AnsEnums.AnsFields.Ring_On_Approach_Minutes, this.F_Ring_On_Approach_Minutes);
            this.AddMessageField(AnsEnums.AnsFields.Images_Required, this.F_Images_Required);
            // The byte is widened to int? before the call, so it is written through the same
            // integer path as F_Ring_On_Approach_Minutes.
            this.AddMessageField(AnsEnums.AnsFields.Image_Count, (int?)this.F_Image_Count);
            // The accuracy values are passed as double?, whereas they were read through the
            // decimal getter.
            this.AddMessageField(AnsEnums.AnsFields.Location_Lat_Lon_Accuracy, this.F_Location_Lat_Lon_Accuracy);
            this.AddMessageField(AnsEnums.AnsFields.Destination_Lat_Lon_Accuracy, this.F_Destination_Lat_Lon_Accuracy);
            // The explicit format pins the rendered text to day, month, two-digit year, comma,
            // then 24-hour hours and minutes.
            this.AddMessageField(AnsEnums.AnsFields.ETA_Date_Time, this.F_ETA_Date_Time, @"dd/MM/yy,HH:mm");
            this.AddMessageField(AnsEnums.AnsFields.Technician_Notified_Date_Time, this.F_Technician_Notified_Date_Time, @"dd/MM/yy,HH:mm");
            this.AddMessageField(AnsEnums.AnsFields.Technician_Accepted_Date_Time, this.F_Technician_Accepted_Date_Time, @"dd/MM/yy,HH:mm");
            this.AddMessageField(AnsEnums.AnsFields.On_Route_Date_Time, this.F_On_Route_Date_Time, @"dd/MM/yy,HH:mm");
            this.AddMessageField(AnsEnums.AnsFields.Clear_Date_Time, this.F_Clear_Date_Time, @"dd/MM/yy,HH:mm");
            this.AddMessageField(AnsEnums.AnsFields.Complete_Date_Time, this.F_Complete_Date_Time, @"dd/MM/yy,HH:mm");
            this.AddMessageField(AnsEnums.AnsFields.Vehicle_VIN, this.F_Vehicle_VIN);
            this.AddMessageField(AnsEnums.AnsFields.ETC_Date_Time, this.F_ETC_Date_Time, @"dd/MM/yy,HH:mm");
            // Resource_Index is widened the same way as Image_Count.
            this.AddMessageField(AnsEnums.AnsFields.Resource_Index, (int?)this.F_Resource_Index);
        }

        /// <summary>
        /// Transforms local fields in ANS message fields and populates the messageFields.
        /// </summary>
        /// <returns>Message string result</returns>
        public override string BuildMessageText()
        {
            // Rebuilding here means property changes made since the last build always show up in
            // the text.
            this.AddMessageFields();
            // Passing false includes the header; the header-less variant below passes true.
            return this.GetMessageText(false);
        }

        /// <summary>
        /// Same rebuild as BuildMessageText, but the text is produced without the header.
        /// </summary>
        public override string BuildMessageTextWithoutHeader()
        {
            this.AddMessageFields();
            return this.GetMessageText(true);
        }
    }
}
