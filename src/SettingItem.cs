/*
 * Defines a key/value string pair that ISettings uses to read and write settings, with value
 * equality, a text form and binary marshalling. SettingItemMarshaller writes Key then Value.
 * SettingItemsMarshaller sends a list as an Int32 count followed by that many pairs, and Decode
 * must read in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;


namespace Ixvera.IFace.Rcmmi {
    public class SettingItem {
        public string Key { get; set; } = "";

        public string Value { get; set; } = "";

        public SettingItem() { }

        /// <summary>
        /// Copies both strings; since strings are immutable, the copy is independent of orig.
        /// </summary>
        public SettingItem(SettingItem orig) {
            Key = orig.Key;
            Value = orig.Value;
        }
        /// <summary>
        /// XOR of the non-null string hashes, so items equal by == always hash alike; two items
        /// with Key and Value swapped also get the same hash.
        /// </summary>
        public override int GetHashCode() {
            var hash = 0;
            if (Key != null)
                hash ^= Key.GetHashCode();
            if (Value != null)
                hash ^= Value.GetHashCode();
            return hash;
        }

        public override bool Equals(object obj) {
            return obj is SettingItem item && this == item;
        }

        public static bool operator == (SettingItem lhs, SettingItem rhs) {
            var areEqual = true;

            // Reference-equal or both null is equal, and one null is unequal; otherwise Key and
            // Value compare by ordinal value, with null equal only to null.
            if (ReferenceEquals(lhs, rhs)) return true;
            if (ReferenceEquals(lhs, null)) return false;
            if (ReferenceEquals(rhs, null)) return false;

            areEqual &= lhs.Key == rhs.Key;
            areEqual &= lhs.Value == rhs.Value;
            return areEqual;
        }

        public static bool operator != (SettingItem lhs, SettingItem rhs) {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Key "mode" with Value null gives "SettingItem; key=mode; value='none'".
        /// </summary>
        public override string ToString() {
            StringBuilder s = new StringBuilder();
            s.Append("SettingItem");
            if (Key != null) {
                s.Append("; key=");
                s.Append(Key.ToString());
            } else {
                s.Append("; key='none'");
            }
            if (Value != null) {
                s.Append("; value=");
                s.Append(Value.ToString());
            } else {
                s.Append("; value='none'");
            }
            return s.ToString();
        }
    }

    public static class SettingItemMarshaller {

        /// <summary>
        /// Must count the same two strings Encode writes, Key then Value.
        /// </summary>
        public static Int32 SizeOf(SettingItem value) {
            Int32 ret = 0;

            ret += StringMarshaller.SizeOf(value.Key);
            ret += StringMarshaller.SizeOf(value.Value);
            
            return ret;
        }

        public static void Encode(BinaryWriter toSend, SettingItem item, ConnectionHandler ch, IInterfaceBrokers brokers) {
            StringMarshaller.Encode(toSend, item.Key, ch);
            StringMarshaller.Encode(toSend, item.Value, ch);
        }

        /// <summary>
        /// Reads Key before Value; swapping the order here or in Encode would exchange the two
        /// fields.
        /// </summary>
        public static SettingItem Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers) {
            SettingItem decodedValue = new SettingItem();

            decodedValue.Key = StringMarshaller.Decode(data, ch);
            decodedValue.Value = StringMarshaller.Decode(data, ch);

            return decodedValue;
        }
    }

    public static class SettingItemsMarshaller {
        
        public static Int32 SizeOf(List<SettingItem> value) {
            // 4 bytes for the Int32 count, then each pair's size; an empty list costs 4 bytes.
            Int32 ret = 4;
            
            foreach (SettingItem entry in value )
            {
                ret += SettingItemMarshaller.SizeOf(entry);
            }
            
            return ret;
        }
        
        public static void Encode(BinaryWriter toSend, List<SettingItem> settingItems, ConnectionHandler ch, IInterfaceBrokers brokers) {
            // Encodes from a copy so the count written matches the items iterated.
            List<SettingItem> input = new List<SettingItem>(settingItems);
            Int32 count = input.Count;
            toSend.Write(count);
            
            foreach (var item in input) {
                SettingItemMarshaller.Encode(toSend, item, ch, brokers);
            }
        }

        public static List<SettingItem> Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers) {
            Int32 count = data.ReadInt32();
            // Capacity comes from the stream; a negative count throws in the List constructor.
            List<SettingItem> settingItems = new List<SettingItem>(count);
            
            for (Int32 i = 0; i < count; ++i) {
                settingItems.Add(SettingItemMarshaller.Decode(data, ch, brokers));
            }

            return settingItems;
        }
    }
}
