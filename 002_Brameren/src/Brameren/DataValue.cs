/*
 * Holds one typed value inside a DataSection. Set replaces the type and the value, and unless
 * modify is false it marks the value, its section and that section's dataset as modified.
 */
namespace Brameren {
    public class DataValue {

        public DataType type { get; private set; }

        public object value { get; private set; }

        public bool modified;

        public bool insync;

        public DataSection section;

        /// <summary>
        /// Numbers are unboxed as long or double before narrowing, so i and l need a boxed long and
        /// f and d a boxed double; any other boxed type throws InvalidCastException.
        /// </summary>
        public int i {
            get {
                return (int)(long)value;
            }
        }

        public long l {
            get {
                return (long)value;
            }
        }

        public float f {
            get {
                return (float)(double)value;
            }
        }
        public double d {
            get {
                return (double)value;
            }
        }

        public string s {
            get {
                return (string)value;
            }
        }

        /// <summary>
        /// MemberwiseClone is shallow: the copy shares the same value object and section reference.
        /// </summary>
        public DataValue Clone() {
            return (DataValue)this.MemberwiseClone();
        }

        public DataValue(DataSection section) {
            this.section = section;
            this.type = DataType.Int;
            this.value = null;
            this.modified = false;
            this.insync = false;
        }


        /// <summary>
        /// SyncReply passes modify as false, so values taken from a reply are not flagged for
        /// sending back.
        /// </summary>
        public void Set(DataType type, object value, bool modify = true) {
            this.type = type;
            this.value = value;
            if (modify) {
                this.modified = true;
                this.section.modified = true;
                this.section.dataset.modified = true;
            }
        }

    }


}
