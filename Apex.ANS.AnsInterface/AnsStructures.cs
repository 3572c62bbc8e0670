/*
 * Holds the small value types carried in ANS messages and gives several of them a comma-separated
 * text form. Each type with a text form pairs ToString, which writes its fields in a fixed order,
 * with a static FromString that splits on commas and reads them back by position, so the two must
 * change together. Most FromString methods catch every exception and return null or a partly
 * filled value instead of throwing. Most dates are written day first and read back through the
 * shared DateCulture, while numbers are written and parsed with the current culture.
 */
using System;
using System.Globalization;

namespace Apex.ANS.AnsInterface
{
    /// <summary>
    /// Serves only as a container: the nested types below and DateCulture are its only members.
    /// </summary>
    public class AnsStructures
    {
        /// <summary>
        /// Dates are written day first (dd/MM/yyyy), so they are read in that order whatever the
        /// machine's own culture.
        /// </summary>
        internal static readonly CultureInfo DateCulture = new CultureInfo("en-GB");

        #region Data Structures
        
        /// <summary>
        /// A position with an optional time; every part is nullable so a missing or unreadable
        /// value is carried as null rather than as zero.
        /// </summary>
        public struct LatLonCoordinates
        {
            public double? Lattitude;
            public double? Longitude;
            public DateTime? LocationDateTime;
            public override string ToString()
            {
                // Null parts print as empty text, so a value with nothing set prints as two bare
                // commas, the same three empty fields ServiceMileageDetails writes for a missing
                // location. The time keeps only a two-digit year and minutes.
                return Lattitude + "," + Longitude + "," + (LocationDateTime != null ? LocationDateTime.Value.ToString("dd/MM/yy HH:mm") : "");
            }

            /// <summary>
            /// Never returns null. Fields are filled in order and the first failure stops the rest:
            /// an empty or non-numeric lat leaves everything null, a bad lng keeps only Lattitude,
            /// and a bad time keeps both coordinates because the time has its own try block.
            /// </summary>
            public static LatLonCoordinates FromString(string lat, string lng, string dateTime)
            {
                LatLonCoordinates latLon = new LatLonCoordinates();
                
                try
                {
                    latLon.Lattitude = double.Parse(lat);
                    latLon.Longitude = double.Parse(lng);

                    if (!string.IsNullOrEmpty(dateTime))
                    {
                        try
                        {
                            latLon.LocationDateTime = DateTime.Parse(dateTime, DateCulture);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception)
                {
                }

                return latLon;
            }
        }

        /// <summary>
        /// One service's four status positions plus the distance for each leg between them. Its
        /// text form is seventeen fields: index, VRM, three per location and one per distance, with
        /// each distance placed after the location that ends its leg.
        /// </summary>
        public struct ServiceMileageDetails
        {
            public byte ServiceIndex;
            public string ServiceVRM;

            public LatLonCoordinates? OnRouteLocation;
            public LatLonCoordinates? AtSceneLocation;
            public LatLonCoordinates? ClearLocation;
            public LatLonCoordinates? CompleteLocation;

            public double? DistanceInMilesFromOnRouteToAtScene;
            public double? DistanceInMilesFromAtSceneToClear;
            public double? DistanceInMilesFromClearToComplete;

            public override string ToString()
            {
                // A missing location is written as two commas so every record keeps seventeen
                // fields, and a missing distance becomes an empty field. Because
                // LatLonCoordinates.FromString always returns a value, a record read back has all
                // four locations set even where their fields were empty, and it writes them out
                // again as the same empty fields.
                return ServiceIndex.ToString() + "," + ServiceVRM + "," +
                       (OnRouteLocation.HasValue? OnRouteLocation.ToString(): ",,") + "," +
                       (AtSceneLocation.HasValue? AtSceneLocation.ToString(): ",,") + "," +
                       (DistanceInMilesFromOnRouteToAtScene.HasValue? DistanceInMilesFromOnRouteToAtScene.Value.ToString() : "" ) + "," +
                       (ClearLocation.HasValue? ClearLocation.ToString(): ",,") + "," +
                       (DistanceInMilesFromAtSceneToClear.HasValue? DistanceInMilesFromAtSceneToClear.Value.ToString() : "") + "," +
                       (CompleteLocation.HasValue? CompleteLocation.ToString():",,") + "," +
                       (DistanceInMilesFromClearToComplete.HasValue? DistanceInMilesFromClearToComplete.Value.ToString(): "");
            }

            /// <summary>
            /// Returns null when the text does not split into exactly seventeen fields, so a comma
            /// inside the VRM makes the whole record unreadable. It also returns null when the
            /// field is null or the index or a non-empty distance fails to parse, since the catch
            /// covers every step; an index above 255 fails byte.Parse the same way.
            /// </summary>
            public static ServiceMileageDetails? FromString(string field)
            {
                try
                {
                    string[] tokens = field.Split(new[] { ',' });
                    if (tokens.Length == 17)
                    {
                        ServiceMileageDetails smd = new ServiceMileageDetails();
                        smd.ServiceIndex = byte.Parse(tokens[0]);
                        smd.ServiceVRM = tokens[1];
                        // Bad coordinates do not fail the record; they only leave parts of that
                        // location null.
                        smd.OnRouteLocation = LatLonCoordinates.FromString(tokens[2],
                                                                             tokens[3], tokens[4]);
                        smd.AtSceneLocation = LatLonCoordinates.FromString(tokens[5],
                                                                             tokens[6], tokens[7]);
                        // An empty distance field means no distance; any other text must parse as
                        // a number or the whole record is dropped.
                        smd.DistanceInMilesFromOnRouteToAtScene = String.IsNullOrEmpty(tokens[8]) ? null : (double?)double.Parse(tokens[8]);
                        smd.ClearLocation =  LatLonCoordinates.FromString(tokens[9],
                                                                             tokens[10], tokens[11]);
                        smd.DistanceInMilesFromAtSceneToClear =String.IsNullOrEmpty(tokens[12]) ? null : (double?)double.Parse(tokens[12]);
                        smd.CompleteLocation = LatLonCoordinates.FromString(tokens[13],
                                                                             tokens[14], tokens[15]);
                        smd.DistanceInMilesFromClearToComplete = String.IsNullOrEmpty(tokens[16]) ? null : (double?)double.Parse(tokens[16]);

                        return smd;
                    }
                }
                catch (Exception)
                {
                }
                return null;
            }

        }

       
        /// <summary>
        /// A vehicle's latest tracked position plus its current job. It has a six-field text form
        /// for a job known only by number and a nine-field form that adds the job's location and
        /// ETA.
        /// </summary>
        public class VehicleTelemetryData
        {
            public string VehicleReg;
            public string DriverName;
            public double? TrackingLat;
            public double? TrackingLng;
            public DateTime? TrackingDateTime;

            public string JobNumber;
            public double? JobLocationLat;
            public double? JobLocationLng;
            public DateTime? JobEta;

            public override string ToString()
            {
                // && binds tighter than ||, so the nine-field form is used when both job
                // coordinates are set or when there is an ETA. A job with only one coordinate and
                // no ETA falls to six fields and that coordinate is not written.
                if (JobLocationLat != null && JobLocationLng != null || JobEta !=null)
                {
                    string[] values = new string[9];
                    // Commas are stripped from the free-text fields so they cannot add tokens;
                    // Replace is called on VehicleReg, DriverName and JobNumber in both branches,
                    // so all three must be set.
                    values[0] = VehicleReg.Replace(",", "");
                    values[1] = DriverName.Replace(",", "");
                    values[2] = (TrackingLat != null) ? TrackingLat.Value.ToString(): "";
                    values[3] = (TrackingLng != null) ? TrackingLng.Value.ToString(): "";
                    // Written day first, the order FromString reads with DateCulture.
                    values[4] = (TrackingDateTime != null) ? TrackingDateTime.Value.ToString("dd/MM/yyyy HH:mm"): "";
                    values[5] = JobNumber.Replace(",", "");
                    values[6] = (JobLocationLat != null) ? JobLocationLat.Value.ToString(): "";
                    values[7] = (JobLocationLng != null) ? JobLocationLng.Value.ToString(): "";
                    values[8] = (JobEta != null) ? JobEta.Value.ToString("dd/MM/yyyy HH:mm"): "";
                    return String.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8}", values);
                }
                // Six-field form: the same first six fields, with job location and ETA left out.
                string[] values_2 = new string[6];
                values_2[0] = VehicleReg.Replace(",", "");
                values_2[1] = DriverName.Replace(",", "");
                values_2[2] = (TrackingLat != null) ? TrackingLat.Value.ToString() : "";
                values_2[3] = (TrackingLng != null) ? TrackingLng.Value.ToString() : "";
                values_2[4] = (TrackingDateTime != null) ? TrackingDateTime.Value.ToString("dd/MM/yyyy HH:mm") : "";
                values_2[5] = JobNumber.Replace(",", "");
                return String.Format("{0},{1},{2},{3},{4},{5}", values_2);
            }

            /// <summary>
            /// Only six or nine fields are recognised, and both require registration, driver name,
            /// latitude, longitude and tracking time to be non-empty; the job number may be empty.
            /// Any other count, an empty required field, a parse failure or a null string returns
            /// null.
            /// </summary>
            public static VehicleTelemetryData FromString(string str)
            {
                try
                {
                    string[] tokens = str.Split(new[] {","}, StringSplitOptions.None);

                    if (tokens.Length == 6 && !String.IsNullOrEmpty(tokens[0]) && !String.IsNullOrEmpty(tokens[1]) && !String.IsNullOrEmpty(tokens[2])
                        && !String.IsNullOrEmpty(tokens[3]) && !String.IsNullOrEmpty(tokens[4]))
                    {
                        return new VehicleTelemetryData()
                                   {
                                       VehicleReg = tokens[0],
                                       DriverName = tokens[1],
                                       TrackingLat = Double.Parse(tokens[2]),
                                       TrackingLng = Double.Parse(tokens[3]),
                                       TrackingDateTime = DateTime.Parse(tokens[4], DateCulture),
                                       JobNumber = tokens[5]
                                   };
                    }
                    // In the nine-field form each job field may be empty and becomes null, so a
                    // record written because only the ETA was set reads back with no job location.
                    if (tokens.Length == 9 && !String.IsNullOrEmpty(tokens[0]) && !String.IsNullOrEmpty(tokens[1]) && !String.IsNullOrEmpty(tokens[2])
                        && !String.IsNullOrEmpty(tokens[3]) && !String.IsNullOrEmpty(tokens[4]))
                    {
                       
                        return new VehicleTelemetryData()
                        {
                            VehicleReg = tokens[0],
                            DriverName = tokens[1],
                            TrackingLat = Double.Parse(tokens[2]),
                            TrackingLng = Double.Parse(tokens[3]),
                            TrackingDateTime = DateTime.Parse(tokens[4], DateCulture),
                            JobNumber = tokens[5],
                            JobLocationLat = String.IsNullOrEmpty(tokens[6]) ? (double?) null : Double.Parse(tokens[6]),
                            JobLocationLng = String.IsNullOrEmpty(tokens[7]) ? (double?) null : Double.Parse(tokens[7]),
                            JobEta =   String.IsNullOrEmpty(tokens[8]) ? (DateTime?) null : DateTime.Parse(tokens[8], DateCulture)

                        };
                    }
                    return null;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// A wider tracking record that adds driver id, vehicle type, bearing, speed, job source
        /// node, job status times, a rebroadcast node and a visibility flag. Its text form has
        /// twenty-one fields by position; the reader accepts eighteen or more and reads the fields
        /// past the eighteenth only when they are there.
        /// </summary>
        public class VehicleTelemetryDataExtended
        {
            public int DriverId { get; set; }

            public string VehicleReg { get; set; }
            public string VehicleType { get; set; }
            public string DriverName { get; set; }
            public double TrackingLat { get; set; }
            public double TrackingLng { get; set; }
            public DateTime TrackingDateTime { get; set; }
            public int? TrackingBearing { get; set; }
            public int? TrackingSpeed { get; set; }
            public string JobNumber { get; set; }
            public string JobSourceNodeId { get; set; }
            public double? JobLocationLat { get; set; }
            public double? JobLocationLng { get; set; }
            public DateTime? JobEta { get; set; }

            public DateTime? JobOnRouteDateTime { get; set; }
            public DateTime? JobAtSceneDateTime { get; set; }
            public DateTime? JobClearDateTime { get; set; }
            public string TrackingReBroadcastAnsNodeId { get; set; }
            public bool TrackingVisibilityFlag { get; set; }


            public DateTime? JobAcceptedDateTime { get; set; }

            public DateTime? JobCompleteDateTime { get; set; }

            public override string ToString()
            {
                // Every field is written every time, empty where null, giving twenty-one fields:
                // indexes 0 to 5 tracking, 6 and 7 bearing and speed, 8 to 15 job, 16 rebroadcast
                // node, 17 vehicle type, 18 the flag as True or False, 19 and 20 accepted and
                // complete times. Replace is called on VehicleReg, DriverName and VehicleType, so
                // these must be set.
                return
                            string.Format("{0},", DriverId) + 
                            VehicleReg.Replace(",", "") + "," + 
                            DriverName.Replace(",", "") + "," +
                            TrackingLat.ToString() + "," +
                            TrackingLng.ToString() + "," +
                            TrackingDateTime.ToString("dd/MM/yyyy HH:mm") + "," +
                            (TrackingBearing == null ? "" : TrackingBearing.Value.ToString()) + "," + // field 7 (BEARING)
                            (TrackingSpeed == null ? "" : TrackingSpeed.Value.ToString()) + "," + // field 8 (SPEED)
                            (JobNumber == null ? "" : JobNumber.Replace(",", "")) + "," + // field 9 (JOB NUMBER for provider)
                            (JobSourceNodeId == null ? "" : JobSourceNodeId.Replace(",", "")) + "," + // field 10 
                            (JobLocationLat == null ? "" : JobLocationLat.Value.ToString("")) + "," + // field 11 (JOB LAT )
                            (JobLocationLng == null ? "" : JobLocationLng.Value.ToString("")) + "," + // field 12 (JOB LNG )
                            (JobEta == null ? "" : JobEta.Value.ToString("")) + "," + // field 13 (JOB ETA)
                            (JobOnRouteDateTime == null ? "" : JobOnRouteDateTime.Value.ToString("dd/MM/yyyy HH:mm")) + "," + // field 14 (JOB ON ROUTE TIME)
                            (JobAtSceneDateTime == null ? "" : JobAtSceneDateTime.Value.ToString("dd/MM/yyyy HH:mm")) + "," + // field 15 (JOB AT SCENE TIME)
                            (JobClearDateTime == null ? "" : JobClearDateTime.Value.ToString("dd/MM/yyyy HH:mm")) + "," + // field 16 (JOB CLEAR TIME)
                            TrackingReBroadcastAnsNodeId + "," + // field 17
                            VehicleType.Replace(",", "") + "," +
                            string.Format("{0},", TrackingVisibilityFlag) + 
                            (JobAcceptedDateTime == null ? "" : JobAcceptedDateTime.Value.ToString("dd/MM/yyyy HH:mm")) + "," +
                            (JobCompleteDateTime == null ? "" : JobCompleteDateTime.Value.ToString("dd/MM/yyyy HH:mm"))
                    ;
            }

            /// <summary>
            /// Needs at least eighteen fields with the first six non-empty; fewer fields, an empty
            /// leading field, a null string or any parse failure returns null. Fields past index 20
            /// are ignored.
            /// </summary>
            public static VehicleTelemetryDataExtended FromString(string str)
            {
                try
                {
                    string[] tokens = str.Split(new[] { "," }, StringSplitOptions.None);

                    if (tokens.Length >= 18 && !String.IsNullOrEmpty(tokens[0]) 
                        && !String.IsNullOrEmpty(tokens[1]) && !String.IsNullOrEmpty(tokens[2])
                        && !String.IsNullOrEmpty(tokens[3]) 
                        && !String.IsNullOrEmpty(tokens[4]) && !String.IsNullOrEmpty(tokens[5]))
                    {
                        // Tracking fields are mandatory; bearing and speed may be empty and then
                        // stay null.
                        var ret = new VehicleTelemetryDataExtended()
                                      {
                                          DriverId = Int32.Parse(tokens[0]),
                                          VehicleReg = tokens[1],
                                          DriverName = tokens[2],
                                          TrackingLat = Double.Parse(tokens[3]),
                                          TrackingLng = Double.Parse(tokens[4]),
                                          TrackingDateTime = DateTime.Parse(tokens[5], DateCulture),
                                          TrackingBearing = String.IsNullOrEmpty(tokens[6]) ? (Int32?)null : Int32.Parse(tokens[6]),
                                          TrackingSpeed = String.IsNullOrEmpty(tokens[7]) ? (Int32?)null : Int32.Parse(tokens[7])
                                      };


                        // When the job number is empty, fields 9 to 15 are not read at all, so
                        // anything in them is dropped and the job properties stay null.
                        if (!String.IsNullOrEmpty(tokens[8])) // present only if vehicle is on job
                        {
                            ret.JobNumber = tokens[8];
                            ret.JobSourceNodeId = tokens[9];
                            ret.JobLocationLat = String.IsNullOrEmpty(tokens[10]) ? (double?) null : Double.Parse(tokens[10]);
                            ret.JobLocationLng = String.IsNullOrEmpty(tokens[11]) ? (double?) null : Double.Parse(tokens[11]);
                            ret.JobEta = String.IsNullOrEmpty(tokens[12]) ? (DateTime?) null : DateTime.Parse(tokens[12], DateCulture);
                            ret.JobOnRouteDateTime = String.IsNullOrEmpty(tokens[13])
                                                         ? (DateTime?) null
                                                         : DateTime.Parse(tokens[13], DateCulture);
                            ret.JobAtSceneDateTime = String.IsNullOrEmpty(tokens[14])
                                                         ? (DateTime?) null
                                                         : DateTime.Parse(tokens[14], DateCulture);
                            ret.JobClearDateTime = String.IsNullOrEmpty(tokens[15])
                                                       ? (DateTime?) null
                                                       : DateTime.Parse(tokens[15], DateCulture);
                        }
                        // Read whether or not there is a job; in an eighteen-field record these
                        // are the last two fields.
                        ret.TrackingReBroadcastAnsNodeId = tokens[16];
                        ret.VehicleType = tokens[17];
                        // An eighteen-field record has no flag and is read as not visible. When
                        // present, the text must read as True or False, ignoring case, or
                        // Boolean.Parse throws and the whole record comes back null.
                        ret.TrackingVisibilityFlag = tokens.Length > 18 ? Boolean.Parse(tokens[18]) : false;

                        // Accepted and complete times are taken only for a record with a job
                        // number and only if it is long enough to hold them; a twenty-field record
                        // sets the accepted time and leaves the complete time null.
                        if (!String.IsNullOrEmpty(ret.JobNumber) && tokens.Length > 19)
                            ret.JobAcceptedDateTime = String.IsNullOrEmpty(tokens[19])
                                                          ? (DateTime?) null
                                                          : DateTime.Parse(tokens[19], DateCulture);

                        if (!String.IsNullOrEmpty(ret.JobNumber) && tokens.Length > 20)
                            ret.JobCompleteDateTime = String.IsNullOrEmpty(tokens[20])
                                                          ? (DateTime?)null
                                                          : DateTime.Parse(tokens[20], DateCulture);

                        return ret;

                    }
                    return null;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// A file carried as text: its MIME type, name and Base64 content in three comma-separated
        /// fields.
        /// </summary>
        public struct BinaryDataDetails
        {
            public string MimeType;
            public string FileName;
            public string Base64File;

            public override string ToString()
            {
                return MimeType + "," + FileName + "," + Base64File;
            }

            /// <summary>
            /// Exactly three fields are needed. Base64 text has no commas, so an extra field can
            /// only come from a comma in the MIME type or file name, and the result is then null.
            /// </summary>
            public static BinaryDataDetails? FromString(string field)
            {
                try
                {
                    string[] tokens = field.Split(new[] { ',' });
                    if (tokens.Length == 3)
                    {
                        BinaryDataDetails binaryDataDetails = new BinaryDataDetails();
                        binaryDataDetails.MimeType = tokens[0];
                        binaryDataDetails.FileName = tokens[1];
                        binaryDataDetails.Base64File = tokens[2];
                        return binaryDataDetails;
                    }
                }
                catch (Exception)
                {
                }
                return null;
            }

        }



        /// <summary>
        /// The structs from here to AuthorisationRequestedItemsDetails only hold values and have no
        /// text form of their own.
        /// </summary>
        public struct CustomerOutcomeDetails
        {
            public string CustomerOutcomeCode;
            public string CustomerOutcomeDescription;
        }

        public struct FaultDetails
        {
            public string FaultCode;
            public string FaultDescription;
            public string FaultReasonCode;
            public string FaultReasonDescription;
        }

        public struct GeneralChargeDetails
        {
            public decimal ChargeNetValue;
            public decimal ChargeVatRate;
        }

        public struct GeneralChargeDetailsWithDescription
        {
            public string ChargeDescription;
            public decimal ChargeNetValue;
            public decimal ChargeVatRate;
        }

        public struct OutcomeDetails
        {
            public string OutcomeCode;
            public string OutcomeDescription;
        }

        public struct PrebookReasonDetails
        {
            public string ReasonCode;
            public string ReasonDescription;
        }

        public struct SymptomDetails
        {
            public string SymptomCode;
            public string SymptomDescription;
        }

        public struct CalculatedChargeDetails
        {
            public decimal ChargePerItem;
            public decimal ChargeQty;
            public decimal ChargeNetValue;
            public decimal ChargeVatRate;
        }

        [Serializable]
        public struct AuthorisationRequestedItemsDetails
        {
            public Enums.AnsEnums.AuthorisationRequestItems AuthItemRequired;
            public Decimal AuthNumberRequired;
        }

        public class AccountConfigDetails
        {
            public string ConfigIdentifier { get; set; }
            public string ConfigValue { get; set; }

            /// <summary>
            /// Unlike the other readers this one has no catch, so a null field throws; a comma in
            /// the value gives more than two fields and returns null.
            /// </summary>
            public static AccountConfigDetails FromString(string field)
            {
                string[] tokens = field.Split(new[] { ',' });
                if (tokens.Length == 2)
                {
                    return new AccountConfigDetails()
                    {
                        ConfigIdentifier = tokens[0],
                        ConfigValue = tokens[1]
                    };
                }
                return null;
            }

            public override string ToString()
            {
                return ConfigIdentifier + "," + ConfigValue;
            }
        }
    
        /// <summary>
        /// Counts for adults, children and infants; null means no count was given, which is
        /// distinct from zero.
        /// </summary>
        public struct PeopleOnBoard
        {
            public int? Adults;
            public int? Children;
            public int? Infants;
        } 

        #endregion
    }

}
