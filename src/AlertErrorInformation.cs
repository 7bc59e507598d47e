/*
 * Defines an alert record of four strings and a critical flag, with value equality, a log-friendly
 * text form, and binary marshalling for an Ipc2 connection. AlertErrorInformationMarshaller writes
 * the fields in a fixed order, and SizeOf adds up the same fields. Decode must read them back in
 * that same order. AlertErrorInformationsMarshaller sends a list as an Int32 count followed by
 * each record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;


namespace Ixvera.IFace.Rcmmi {
    public class AlertErrorInformation {
        /// <summary>
        /// String properties start as empty strings rather than null, but callers may still assign
        /// null; equality, hashing and ToString all tolerate it.
        /// </summary>
        public string AlertCode { get; set; } = "";

        public bool SeverityLevelCritical { get; set; }

        public string TrainingLevel { get; set; } = "";

        public string Group { get; set; } = "";

        public string Description { get; set; } = "";

        public AlertErrorInformation() { }

        /// <summary>
        /// Copies each field; strings are immutable, so the copy shares no mutable state with orig.
        /// orig must not be null.
        /// </summary>
        public AlertErrorInformation(AlertErrorInformation orig) {
            AlertCode = orig.AlertCode;
            SeverityLevelCritical = orig.SeverityLevelCritical;
            TrainingLevel = orig.TrainingLevel;
            Group = orig.Group;
            Description = orig.Description;
        }
        /// <summary>
        /// XORs the hashes of the non-null strings and the flag; == compares exactly these five
        /// fields, so equal records always get equal hashes.
        /// </summary>
        public override int GetHashCode() {
            var hash = 0;
            if (AlertCode != null)
                hash ^= AlertCode.GetHashCode();
            hash ^= SeverityLevelCritical.GetHashCode();
            if (TrainingLevel != null)
                hash ^= TrainingLevel.GetHashCode();
            if (Group != null)
                hash ^= Group.GetHashCode();
            if (Description != null)
                hash ^= Description.GetHashCode();
            return hash;
        }

        public override bool Equals(object obj) {
            return obj is AlertErrorInformation info && this == info;
        }

        public static bool operator == (AlertErrorInformation lhs, AlertErrorInformation rhs) {
            var areEqual = true;

            // Same reference, including both null, is equal; exactly one null is unequal, so the
            // field reads below never see a null record.
            if (ReferenceEquals(lhs, rhs)) return true;
            if (ReferenceEquals(lhs, null)) return false;
            if (ReferenceEquals(rhs, null)) return false;

            // Strings compare by ordinal value; null equals only null, and an empty string differs
            // from null.
            areEqual &= lhs.AlertCode == rhs.AlertCode;
            areEqual &= lhs.SeverityLevelCritical == rhs.SeverityLevelCritical;
            areEqual &= lhs.TrainingLevel == rhs.TrainingLevel;
            areEqual &= lhs.Group == rhs.Group;
            areEqual &= lhs.Description == rhs.Description;
            return areEqual;
        }

        public static bool operator != (AlertErrorInformation lhs, AlertErrorInformation rhs) {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Builds a one-line description: code "E1", critical true and other fields empty gives
        /// "AlertErrorInformation; alert_code=E1; severity_level_critical=True; training_level=;
        /// group=; description="; a null string prints as 'none'.
        /// </summary>
        public override string ToString() {
            StringBuilder s = new StringBuilder();
            s.Append("AlertErrorInformation");
            if (AlertCode != null) {
                s.Append("; alert_code=");
                s.Append(AlertCode.ToString());
            } else {
                s.Append("; alert_code='none'");
            }
            s.Append("; severity_level_critical=");
            s.Append(SeverityLevelCritical.ToString());
            if (TrainingLevel != null) {
                s.Append("; training_level=");
                s.Append(TrainingLevel.ToString());
            } else {
                s.Append("; training_level='none'");
            }
            if (Group != null) {
                s.Append("; group=");
                s.Append(Group.ToString());
            } else {
                s.Append("; group='none'");
            }
            if (Description != null) {
                s.Append("; description=");
                s.Append(Description.ToString());
            } else {
                s.Append("; description='none'");
            }
            return s.ToString();
        }
    }

    public static class AlertErrorInformationMarshaller {

        /// <summary>
        /// Byte count of the encoded record, the sum of the per-field sizes, which must stay in
        /// step with the fields Encode writes.
        /// </summary>
        public static Int32 SizeOf(AlertErrorInformation value) {
            Int32 ret = 0;

            ret += StringMarshaller.SizeOf(value.AlertCode);
            ret += BoolMarshaller.SizeOf(value.SeverityLevelCritical);
            ret += StringMarshaller.SizeOf(value.TrainingLevel);
            ret += StringMarshaller.SizeOf(value.Group);
            ret += StringMarshaller.SizeOf(value.Description);
            
            return ret;
        }

        /// <summary>
        /// Field order here is the wire format: AlertCode, the flag, TrainingLevel, Group,
        /// Description. Decode reads the same order, and reordering either side misaligns every
        /// later field.
        /// </summary>
        public static void Encode(BinaryWriter toSend, AlertErrorInformation item, ConnectionHandler ch, IInterfaceBrokers brokers) {
            StringMarshaller.Encode(toSend, item.AlertCode, ch);
            BoolMarshaller.Encode(toSend, item.SeverityLevelCritical, ch);
            StringMarshaller.Encode(toSend, item.TrainingLevel, ch);
            StringMarshaller.Encode(toSend, item.Group, ch);
            StringMarshaller.Encode(toSend, item.Description, ch);
        }

        public static AlertErrorInformation Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers) {
            // Every default is overwritten from the stream in Encode's order.
            AlertErrorInformation decodedValue = new AlertErrorInformation();

            decodedValue.AlertCode = StringMarshaller.Decode(data, ch);
            decodedValue.SeverityLevelCritical = BoolMarshaller.Decode(data, ch);
            decodedValue.TrainingLevel = StringMarshaller.Decode(data, ch);
            decodedValue.Group = StringMarshaller.Decode(data, ch);
            decodedValue.Description = StringMarshaller.Decode(data, ch);

            return decodedValue;
        }
    }

    public static class AlertErrorInformationsMarshaller {
        
        public static Int32 SizeOf(List<AlertErrorInformation> value) {
            // Starts at 4 for the Int32 count prefix, so an empty list still costs 4 bytes, and
            // two records cost 4 plus their two sizes.
            Int32 ret = 4;
            
            foreach (AlertErrorInformation entry in value )
            {
                ret += AlertErrorInformationMarshaller.SizeOf(entry);
            }
            
            return ret;
        }
        
        public static void Encode(BinaryWriter toSend, List<AlertErrorInformation> alertErrorInformations, ConnectionHandler ch, IInterfaceBrokers brokers) {
            // Works on a copy so the count written and the records encoded come from one snapshot
            // of the list; a null list throws here.
            List<AlertErrorInformation> input = new List<AlertErrorInformation>(alertErrorInformations);
            Int32 count = input.Count;
            toSend.Write(count);
            
            foreach (var item in input) {
                AlertErrorInformationMarshaller.Encode(toSend, item, ch, brokers);
            }
        }

        public static List<AlertErrorInformation> Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers) {
            Int32 count = data.ReadInt32();
            // count comes straight from the stream and is used as capacity; zero yields an empty
            // list, and a negative value makes the List constructor throw.
            List<AlertErrorInformation> alertErrorInformations = new List<AlertErrorInformation>(count);
            
            for (Int32 i = 0; i < count; ++i) {
                alertErrorInformations.Add(AlertErrorInformationMarshaller.Decode(data, ch, brokers));
            }

            return alertErrorInformations;
        }
    }
}
