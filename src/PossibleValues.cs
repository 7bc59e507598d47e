/*
 * Describes the allowed values for a setting as a list of sub-keys plus a list of value lists,
 * with deep copying, value equality, a text form and binary marshalling.
 * ISettings.GetPossibleValues returns this type. PossibleValuesMarshaller encodes SubKeys with
 * SettingKeysMarshaller, then Values with SettingValuesListMarshaller, which writes each inner
 * list with SettingValuesMarshaller. Every list goes out as an Int32 count followed by its
 * elements, and Decode reads back in the same nesting and order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;


namespace Ixvera.IFace.Rcmmi {
    public class PossibleValues {
        public List<string> SubKeys { get; set; } = new List<string>();

        public List<List<string>> Values { get; set; } = new List<List<string>>();

        public PossibleValues() { }

        public PossibleValues(PossibleValues orig) {
            // Deep copy: new outer and inner lists holding the same immutable strings. When
            // orig.SubKeys or orig.Values is null, the copy keeps the initializer's empty list
            // instead of null.
            if (orig.SubKeys != null) {
                SubKeys = new List<string>(orig.SubKeys.Count);
                foreach (var elem in orig.SubKeys) {
                    SubKeys.Add(elem);
                }
            }
            if (orig.Values != null) {
                Values = new List<List<string>>(orig.Values.Count);
                foreach (var elem in orig.Values) {
                    // Each inner list of orig.Values must be non-null here; elem.Count on null
                    // throws.
                    List<string> values = new List<string>(elem.Count);
                    foreach (var str in elem) {
                        values.Add(str);
                    }
                    Values.Add(values);
                }
            }
        }
        public override int GetHashCode() {
            var hash = 0;
            // XOR makes the hash independent of element order; == is order-sensitive, and equal
            // objects still always hash alike.
            if (SubKeys != null)
                foreach (var subKey in SubKeys)
                    hash ^= subKey?.GetHashCode() ?? 0;
            // Each inner list is joined with a NUL separator, so ["ab","c"] and ["a","bc"] hash
            // from different strings; null elements join as empty text.
            if (Values != null)
                foreach (var values in Values)
                    hash ^= values == null ? 0 : string.Join("\0", values).GetHashCode();
            return hash;
        }

        public override bool Equals(object obj) {
            return obj is PossibleValues value && this == value;
        }

        public static bool operator == (PossibleValues lhs, PossibleValues rhs) {
            if (ReferenceEquals(lhs, rhs)) return true; // if both are null or reference same object //
            if (ReferenceEquals(lhs, null)) return false;
            if (ReferenceEquals(rhs, null)) return false;

            var areEqual = true;
            // Both SubKeys must be null or both non-null. Then the counts must match, and elements
            // compare by ordinal value in order, the loop stopping at the first mismatch.
            areEqual &= lhs.SubKeys == null && rhs.SubKeys == null
                     || lhs.SubKeys != null && rhs.SubKeys != null;
            if (areEqual && lhs.SubKeys != null) {
                areEqual &= lhs.SubKeys.Count == rhs.SubKeys.Count;
                for (var i = 0; areEqual && i < lhs.SubKeys.Count; i++)
                    areEqual &= lhs.SubKeys[i] == rhs.SubKeys[i];
            }
            areEqual &= lhs.Values == null && rhs.Values == null
                     || lhs.Values != null && rhs.Values != null;
            if (areEqual && lhs.Values != null) {
                areEqual &= lhs.Values.Count == rhs.Values.Count;
                for (var i = 0; areEqual && i < lhs.Values.Count; i++) {
                    // Same rule one level deeper: each pair of inner lists must agree on
                    // null-ness, then on count, then element by element; [[x, y]] against [[x]]
                    // fails on the count.
                    areEqual &= lhs.Values[i] == null && rhs.Values[i] == null
                             || lhs.Values[i] != null && rhs.Values[i] != null;
                    if (areEqual && lhs.Values[i] != null) {
                        areEqual &= lhs.Values[i].Count == rhs.Values[i].Count;
                        for (var j = 0; areEqual && j < lhs.Values[i].Count; j++)
                            areEqual &= lhs.Values[i][j] == rhs.Values[i][j];
                    }
                }
            }
            return areEqual;
        }

        public static bool operator != (PossibleValues lhs, PossibleValues rhs) {
            return !(lhs == rhs);
        }

        public override string ToString() {
            StringBuilder s = new StringBuilder();
            s.Append("PossibleValues");
            if (SubKeys != null) {
                s.Append("; sub_keys=");
                s.Append("[" + string.Join(", ", SubKeys) + "]");
            } else {
                s.Append("; sub_keys='none'");
            }
            if (Values != null) {
                s.Append("; values=");
                // Inner lists print in brackets, null ones as 'none'; SubKeys [mode] with Values
                // [[on, off]] gives "PossibleValues; sub_keys=[mode]; values=[[on, off]]".
                s.Append("[" + string.Join(", ", Values.Select(values => values == null ? "'none'" : "[" + string.Join(", ", values) + "]")) + "]");
            } else {
                s.Append("; values='none'");
            }
            return s.ToString();
        }
    }

    public static class PossibleValuesMarshaller {

        /// <summary>
        /// Sums the two list sizes, each with its own 4-byte count: empty SubKeys and Values [[]]
        /// give 4 + (4 + 4) = 12 bytes. Both lists must be non-null, since the foreach loops reject
        /// null.
        /// </summary>
        public static Int32 SizeOf(PossibleValues value) {
            Int32 ret = 0;

            ret += SettingKeysMarshaller.SizeOf(value.SubKeys);
            ret += SettingValuesListMarshaller.SizeOf(value.Values);
            
            return ret;
        }

        public static void Encode(BinaryWriter toSend, PossibleValues item, ConnectionHandler ch, IInterfaceBrokers brokers) {
            List<string> subKeys = item.SubKeys;
            // Both lists are required on the wire; the asserts check for a null list before its
            // bytes are written.
            Dus.Assert(subKeys != null, "Marshalling error: Non-optional element 'item.SubKeys' in struct 'PossibleValues' is null!");
            SettingKeysMarshaller.Encode(toSend, subKeys, ch, brokers);

            List<List<string>> values = item.Values;
            Dus.Assert(values != null, "Marshalling error: Non-optional element 'item.Values' in struct 'PossibleValues' is null!");
            SettingValuesListMarshaller.Encode(toSend, values, ch, brokers);
        }

        public static PossibleValues Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers) {
            PossibleValues decodedValue = new PossibleValues();

            // SubKeys is read before Values, mirroring Encode; the decoded lists replace the
            // initializer defaults.
            decodedValue.SubKeys = SettingKeysMarshaller.Decode(data, ch, brokers);
            decodedValue.Values = SettingValuesListMarshaller.Decode(data, ch, brokers);

            return decodedValue;
        }
    }

    public static class SettingKeysMarshaller {
        
        public static Int32 SizeOf(List<string> value) {
            // 4 bytes for the Int32 count, then the size of each string.
            Int32 ret = 4;
            
            foreach (var entry in value)
            {
                ret += StringMarshaller.SizeOf(entry);
            }
            
            return ret;
        }

        public static void Encode(BinaryWriter toSend, List<string> settingKeys, ConnectionHandler ch, IInterfaceBrokers brokers) {
            // Encodes from a copy so the written count matches the strings iterated; a null list
            // throws in the List constructor.
            List<string> input = new List<string>(settingKeys);
            Int32 count = input.Count;
            toSend.Write(count);
            
            foreach (var key in input) {
                StringMarshaller.Encode(toSend, key, ch);
            }
        }

        public static List<string> Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers) {
            Int32 count = data.ReadInt32();
            // A negative count from the stream makes the List constructor throw; zero gives an
            // empty list.
            List<string> settingKeys = new List<string>(count);
            
            for (Int32 i = 0; i < count; ++i) {
                settingKeys.Add(StringMarshaller.Decode(data, ch));
            }

            return settingKeys;
        }
    }

    public static class SettingValuesMarshaller {
        
        /// <summary>
        /// Same layout as SettingKeysMarshaller, an Int32 count then each string, used for one
        /// inner list of PossibleValues.Values.
        /// </summary>
        public static Int32 SizeOf(List<string> value) {
            Int32 ret = 4;
            
            foreach (var entry in value )
            {
                ret += StringMarshaller.SizeOf(entry);
            }
            
            return ret;
        }

        public static void Encode(BinaryWriter toSend, List<string> settingValues, ConnectionHandler ch, IInterfaceBrokers brokers) {
            List<string> input = new List<string>(settingValues);
            Int32 count = input.Count;
            toSend.Write(count);
            
            foreach (var value in input) {
                StringMarshaller.Encode(toSend, value, ch);
            }
        }

        public static List<string> Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers) {
            Int32 count = data.ReadInt32();
            List<string> settingValues = new List<string>(count);
            
            for (Int32 i = 0; i < count; ++i) {
                settingValues.Add(StringMarshaller.Decode(data, ch));
            }

            return settingValues;
        }
    }

    public static class SettingValuesListMarshaller {
        
        public static Int32 SizeOf(List<List<string>> value) {
            Int32 ret = 4;
            
            foreach (var entry in value )
            {
                ret += SettingValuesMarshaller.SizeOf(entry);
            }
            
            return ret;
        }

        public static void Encode(BinaryWriter toSend, List<List<string>> settingValuesList, ConnectionHandler ch, IInterfaceBrokers brokers) {
            // Each inner list is written with its own count, so a null inner list throws when
            // SettingValuesMarshaller copies it.
            List<List<string>> input = new List<List<string>>(settingValuesList);
            Int32 count = input.Count;
            toSend.Write(count);
            
            foreach (var item in input) {
                SettingValuesMarshaller.Encode(toSend, item, ch, brokers);
            }
        }

        public static List<List<string>> Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers) {
            // Reads the outer count, then that many count-prefixed inner lists, in the order
            // Encode wrote them.
            Int32 count = data.ReadInt32();
            List<List<string>> settingValuesList = new List<List<string>>(count);
            
            for (Int32 i = 0; i < count; ++i) {
                settingValuesList.Add(SettingValuesMarshaller.Decode(data, ch, brokers));
            }

            return settingValuesList;
        }
    }
}
