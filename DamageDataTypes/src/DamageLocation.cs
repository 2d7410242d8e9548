/*
 * Holds the five values that identify a damage location and gives it value equality: two instances
 * are equal when element name, position number, side description, joint name and hotspot number
 * all match. GetHashCode mixes the same five values, so equal instances hash alike in dictionaries
 * and sets. The object Equals override forwards to a private typed Equals, while the == and !=
 * operators compare the fields directly.
 */
using System;

namespace DamageDataTypes {
    [Serializable]
    public class DamageLocation {
        public DamageLocation(string elementname, int positionnr, string side, string jointname, int hotspotnr) {
            this.ElementName = elementname;
            this.PositionNr = positionnr;
            this.SideDescription = side;
            this.JointName = jointname;
            this.HotspotNr = hotspotnr;
        }

        public string ElementName { get; private set; }

        public int PositionNr { get; private set; }

        public string SideDescription { get; private set; }

        public string JointName { get; private set; }

        public int HotspotNr { get; private set; }

        public override bool Equals(object obj) {
            if(ReferenceEquals(null, obj)) {
                return false;
            }

            if(ReferenceEquals(this, obj)) {
                return true;
            }

            // Exact type check, so an instance of a derived type never equals a DamageLocation.
            if(obj.GetType() != typeof(DamageLocation)) {
                return false;
            }

            return this.Equals((DamageLocation)obj);
        }

        public static bool operator !=(DamageLocation left, DamageLocation right) {
            // A null on either side, including both, makes != return true and == below return
            // false, unlike static object.Equals.
            if(object.Equals(left, null) || object.Equals(right, null)) {
                return true;
            }

            return left.ElementName != right.ElementName || left.HotspotNr != right.HotspotNr || left.JointName != right.JointName || left.PositionNr != right.PositionNr || left.SideDescription != right.SideDescription;
        }

        public static bool operator ==(DamageLocation left, DamageLocation right) {
            if(object.Equals(left, null) || object.Equals(right, null)) {
                return false;
            }

            return left.ElementName == right.ElementName && left.HotspotNr == right.HotspotNr && left.JointName == right.JointName && left.PositionNr == right.PositionNr && left.SideDescription == right.SideDescription;
        }

        /// <summary>
        /// ElementName and JointName feed GetHashCode, so changing them through these setters while
        /// the instance is a key in a hashed collection leaves it stored under its old hash.
        /// </summary>
        public void SetElementName(string elementName) {
            this.ElementName = elementName;
        }

        public string GetElementName() {
            return this.ElementName;
        }

        public int GetPositionNr() {
            return this.PositionNr;
        }

        public string GetSideDescription() {
            return this.SideDescription;
        }

        public void SetJointName(string jointName) {
            this.JointName = jointName;
        }

        public string GetJointName() {
            return this.JointName;
        }

        public int GetHotspotNr() {
            return this.HotspotNr;
        }

        private bool Equals(DamageLocation other) {
            if(ReferenceEquals(null, other)) {
                return false;
            }

            if(ReferenceEquals(this, other)) {
                return true;
            }

            // Static object.Equals treats two null strings as equal and otherwise compares string
            // contents.
            return Equals(other.ElementName, this.ElementName) && other.PositionNr == this.PositionNr && Equals(other.SideDescription, this.SideDescription) && Equals(other.JointName, this.JointName) && other.HotspotNr == this.HotspotNr;
        }

        public override int GetHashCode() {
            // Each step multiplies the running value by 397 and XORs in the next field, with null
            // strings counting as 0; for example, ElementName null and PositionNr 2 give 0 * 397 ^
            // 2 = 2 before the side is mixed in.
            var result = (this.ElementName != null) ? (this.ElementName.GetHashCode()) : 0;
            result = (result * 397) ^ (this.PositionNr);
            result = (result * 397) ^ ((this.SideDescription != null) ? (this.SideDescription.GetHashCode()) : 0);
            result = (result * 397) ^ ((this.JointName != null) ? (this.JointName.GetHashCode()) : 0);
            result = (result * 397) ^ (this.HotspotNr);
            return result;
        }
    }
}
