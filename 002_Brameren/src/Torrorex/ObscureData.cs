/*
 * ObscureData keeps int and float values as 4-byte words in a growing byte list, hands out slot
 * numbers on Add and decodes a slot on Get. ObscureInt and ObscureFloat each claim one slot in a
 * shared ObscureData and read or write through it. ObscureDataHelper parses a CSV value and stores
 * it as a new slot. Slots are numbered in the order they are added, and writer and reader must use
 * the same layout settings, including when restoring from base64.
 */
using System.Collections.Generic;

namespace Torrorex
{
    /// <summary> Obscured data that can be efficiently accessed through ObscureInt and ObscureFloat sub-objects using accessor methods.
    /// 
    /// Internally, data is packed into blocks of 'wordsPerBlock' words, whose bytes are scattered
    /// 'stride' bytes apart within the block and XOR-masked with 'bitFlipMask'. </summary> 
    public class ObscureData
    {
        /// <summary>
        /// Every constructor derives this as words per block times 4, and slot addressing holds
        /// only while it stays consistent with _wordsPerBlock.
        /// </summary>
        private int _bytesPerBlock;
        private const int _bytesPerWord = 4;
        private List<byte> _data;
        /// <summary>
        /// Number of slots handed out so far; the next Add uses this value as its slot.
        /// </summary>
        private int _stored;
        private int _stride = 7;
        private int _wordsPerBlock = 4;
        private int _bitFlipMask = 0xEE;

        // Used as temporary buffer for reading data
        private readonly byte[] _cache = new byte[_bytesPerWord];

        #region Constructors

        public ObscureData()
        {
            _bytesPerBlock = _wordsPerBlock * _bytesPerWord;
            Initialise(8);
        }

        public ObscureData(int estimatedWordCapacity)
        {
            _bytesPerBlock = _wordsPerBlock * _bytesPerWord;
            Initialise(estimatedWordCapacity);
        }

        public ObscureData(int estimatedWordCapacity, int wordsPerBlock, int stride, int bitFlipMask)
        {
            _wordsPerBlock = wordsPerBlock;
            _stride = stride;
            _bitFlipMask = bitFlipMask;
            _bytesPerBlock = wordsPerBlock * _bytesPerWord;
            Initialise(estimatedWordCapacity);
        }

        /// <summary>
        /// stored must equal the slot count that produced base64data, because the string does not
        /// carry it. The layout arguments must also match the writer's.
        /// </summary>
        public ObscureData(string base64data, int stored, int wordsPerBlock, int stride, int bitFlipMask)
        {
            _wordsPerBlock = wordsPerBlock;
            _stride = stride;
            _bitFlipMask = bitFlipMask;
            _bytesPerBlock = wordsPerBlock * _bytesPerWord;
            _data = new List<byte>(System.Convert.FromBase64String(base64data));
            _stored = stored;
        }

        #endregion

        #region Serialization
        public string ToBase64()
        {
            return System.Convert.ToBase64String(_data.ToArray());
        }

        #endregion

        #region General Interface

        public void Initialise(int estimatedWordCapacity)
        {
            // Only reserves list capacity. Clear then empties the data and resets the slot count,
            // so all earlier slots become invalid.
            _data = new List<byte>(_wordsPerBlock * estimatedWordCapacity + _wordsPerBlock - 1);
            Clear();
        }

        public void Initialise(ObscureData source)
        {
            // The byte list is copied, so later writes to either instance leave the other
            // unchanged.
            _data = new List<byte>(source._data);
            _stored = source._stored;
            _wordsPerBlock = source._wordsPerBlock;
            _stride = source._stride;
            _bitFlipMask = source._bitFlipMask;
            _bytesPerBlock = source._bytesPerBlock;
        }

        public void Clear()
        {
            _data.Clear();
            _stored = 0;
        }

        #endregion

        #region Writing

        public int Add(int val)
        {
            byte[] bytes = System.BitConverter.GetBytes(val);
            return Add(bytes);
        }

        public int Add(float val)
        {
            byte[] bytes = System.BitConverter.GetBytes(val);
            return Add(bytes);
        }

        /// <summary>
        /// Write does not check slot against _stored, and an index past the byte list throws
        /// ArgumentOutOfRangeException from the List indexer.
        /// </summary>
        public void Update(int slot, int val)
        {
            byte[] bytes = System.BitConverter.GetBytes(val);
            Write(slot, bytes);
        }

        public void Update(int slot, float val)
        {
            byte[] bytes = System.BitConverter.GetBytes(val);
            Write(slot, bytes);
        }
        #endregion

        #region Retrieval Functions
        public int GetInt(int slot)
        {
            FillCache(slot);
            int value = System.BitConverter.ToInt32(_cache, 0);
            ClearCache();
            return value;
        }

        public float GetFloat(int slot)
        {
            FillCache(slot);
            float value = System.BitConverter.ToSingle(_cache, 0);
            ClearCache();
            return value;
        }

        #endregion

        #region Utility functions

        void AddBlock()
        {
            for (var i = 0; i < _wordsPerBlock * _bytesPerWord; i++)
            {
                _data.Add((byte)0);
            }
        }

        void Write(int slot, byte[] bytes)
        {
            int blockIndex = slot / _wordsPerBlock;
            int wordIndex = slot % _wordsPerBlock;
            // Word wordIndex starts at a computed byte and advances stride bytes per byte,
            // wrapping within the block. With the defaults (4 words, stride 7, 16-byte block),
            // word 1 starts at 28 % 16 = 12 and uses bytes 12, 3, 10, 1, while word 0 uses 0, 7,
            // 14, 5. Words stay apart only when stride and the block size share no common factor.
            int offset = wordIndex * _bytesPerWord * _stride % _bytesPerBlock;
            int start = blockIndex * _bytesPerBlock;

            for (var i = 0; i < _bytesPerWord; i++)
            {
                // Each byte is XORed with the mask on write, and FillCache applies the same XOR to
                // undo it. Only the mask's low eight bits survive the byte cast.
                _data[start + offset] = (byte)(bytes[i] ^ _bitFlipMask);
                offset = (offset + _stride) % _bytesPerBlock;
            }
        }

        int Add(byte[] bytes)
        {
            // A block of raw zero bytes is appended only when every slot in the existing blocks is
            // taken, so an empty instance gets its first block on the first Add. Example: with 16
            // bytes and 4 slots used, capacity 4 equals stored and a block is added.
            int currentBlock = _data.Count / _bytesPerBlock;
            int capacity = _wordsPerBlock * currentBlock;

            if (capacity == _stored)
            {
                AddBlock();
            }

            Write(_stored, bytes);

            // Returns the slot just written, then counts it.
            return _stored++;
        }

        void FillCache(int slot)
        {
            int blockIndex = slot / _wordsPerBlock;
            int wordIndex = slot % _wordsPerBlock;
            int offset = wordIndex * _bytesPerWord * _stride % _bytesPerBlock;
            int start = blockIndex * _bytesPerBlock;

            for (var i = 0; i < _bytesPerWord; i++)
            {
                _cache[i] = (byte)(_data[start + offset] ^ _bitFlipMask);
                offset = (offset + _stride) % _bytesPerBlock;
            }
        }

        void ClearCache()
        {
            // Overwrites the decoded bytes after each read, so the plain value does not stay in
            // the shared buffer between calls.
            _cache[0] = 0xff;
            _cache[1] = 0xff;
            _cache[2] = 0xff;
            _cache[3] = 0xff;
        }

        #endregion
    }

    public class ObscureInt
    {
        private int slot;
        private ObscureData data;

        public ObscureInt(ObscureData data, int initialValue)
        {
            this.data = data;
            // Each construction claims a new slot, so every instance's value lives in its own slot
            // of the shared data.
            this.slot = data.Add(initialValue);
        }

        public static implicit operator int(ObscureInt obscureInt)
        {
            return obscureInt.Value;
        }

        public int Value
        {
            get
            {
                return data.GetInt(slot);
            }

            set
            {
                data.Update(slot, value);
            }
        }
    }

    public class ObscureFloat
    {
        private int slot;
        private ObscureData data;

        public ObscureFloat(ObscureData data, float initialValue)
        {
            this.data = data;
            this.slot = data.Add(initialValue);
        }

        public static implicit operator float(ObscureFloat obscureFloat)
        {
            return obscureFloat.Value;
        }

        public float Value
        {
            get
            {
                return data.GetFloat(slot);
            }

            set
            {
                data.Update(slot, value);
            }
        }
    }

    public static class ObscureDataHelper
    {
        public static int ReadFloatSlot(ObscureData data, Brameren.ParseCsv csv)
        {
            float val = 0.0f;
            csv.Read(ref val);
            return data.Add(val);
        }

        public static int ReadIntSlot(ObscureData data, Brameren.ParseCsv csv)
        {
            int val = 0;
            csv.Read(ref val);
            return data.Add(val);
        }

        public static int ReadFloatSlot(ObscureData data, Brameren.CSVReader csv, string fieldName)
        {
            // Parsed with the invariant culture, so a dot is the decimal separator. Parse throws
            // FormatException if the text is not a number.
            var val = float.Parse(csv.Get(fieldName, string.Empty), System.Globalization.CultureInfo.InvariantCulture);
            return data.Add(val);
        }
        
        public static int ReadIntSlot(ObscureData data, Brameren.CSVReader csv, string fieldName)
        {
            // Parsed with the current culture; as in the float version, non-numeric text throws.
            var val = int.Parse(csv.Get(fieldName, string.Empty));
            return data.Add(val);
        }
    }
}
