/*
 * Holds a device's function table: a start byte followed by fixed-size FuncRecord entries. Set
 * parses the table from a buffer, and ToBytes writes it back in the same layout and order. The
 * Find methods look up records by function code and channel, and optionally by icxx.
 */
using System;

namespace WindowsFormsDSP
{
	/// <summary>
	/// 功能清单
	/// </summary>
	public class FuncList
	{
		public byte start;
		/// <summary>
		/// Order matters: ToBytes writes records in list order, and each Find returns the first
		/// match.
		/// </summary>
		public System.Collections.Generic.List<FuncRecord> list;

		public FuncList()
		{
			start = 0x01;
			list = new System.Collections.Generic.List<FuncRecord>();
		}

		public FuncList(FuncList source)
		{
			start = source.start;
			// A fresh list, so adding or removing records in one FuncList does not change the
			// other.
			list = new System.Collections.Generic.List<FuncRecord>();
			for( int i = 0; i < source.list.Count; i++ )
			{
				list.Add(source.list[i].Clone());
			}
		}

		public byte[] ToBytes()
		{
			System.Collections.Generic.List<byte> bytes = new System.Collections.Generic.List<byte>();
			// The start byte comes first, and the records follow with no count or separator.
			bytes.Add(start);
			for (int i = 0; i < list.Count; i++)
			{
				bytes.AddRange(list[i].ToBytes());
			}
			return bytes.ToArray();
		}

		/// <summary>
		/// 从后向前设置数组
		/// </summary>
		/// <param name="bp"></param>
		/// <param name="startIndex">起始地址</param>
		/// <param name="endIndex">最后地址-1</param>
		/// <returns></returns>
		public string Set(byte[] bp, int startIndex, int endIndex)
		{
			string exMsg = "";
			// The start byte is stored before it is checked. On a mismatch the method returns at
			// once, and the old records stay in list.
			this.start = bp[startIndex];
			if( this.start != 0x01 )
			{
				return "funcList.start != 0x01";
			}
			++startIndex;
			this.list.Clear();

            // Reads at least one record after the start byte. It stops at a record whose code is
            // 0, or once startIndex reaches endIndex. With startIndex 10 and endIndex 11 + 2 ×
            // FuncRecord.Size, the records at 11 and at 11 + Size are read.
            do
            {
                FuncRecord record = new FuncRecord();
                record.Set(bp, startIndex);
                if (record.code == 0x00)
                {
                    break;
                }
				if (!Enum.IsDefined(typeof(FuncName), (int)record.code) )
				{
					exMsg += string.Format("record: code=0x{0:X2} chan=0x{0:X2} unit=0x{0:X4}未知\n", record.code, record.chan, record.unit);
				}
				// Records with unknown codes are kept as well.
				this.list.Add(record);
				startIndex += FuncRecord.Size;
			}
			while (startIndex < endIndex);

			// null means success; the only non-null result is the start-byte message.
			return null;
		}

        /// <summary>
		/// 查找功能记录
		/// </summary>
		/// <param name="un"></param>
		/// <param name="ch">从1开始</param>
		/// <returns></returns>
		public FuncRecord Find(FuncName un, int ch)
		{
            if (this.list == null || this.list.Count == 0)
            {
                return null;
            }
            // First record with this code and channel, or null when none matches.
            return this.list.Find(a => (a.code == (byte)un) && (a.chan == ch));
        }

        /// <summary>
		/// 查找功能记录
		/// </summary>
		/// <param name="un"></param>
		/// <param name="ch">从1开始</param>
		/// <param name="icxx">从1开始</param>
		public FuncRecord Find(FuncName un, int ch, int icxx)
        {
            if (this.list == null || this.list.Count == 0)
            {
                return null;
            }
            return this.list.Find(a => (a.code == (byte)un) && (a.chan == ch) && (a.icxx == icxx));
        }

        /// <summary>
        /// 查找记录中寄存器地址
        /// </summary>
        /// <param name="un"></param>
        /// <param name="ch">从1开始</param>
        /// <returns> 找不到返回-1</returns>
        public int FindAddr(FuncName un, int ch = 0)
		{
			FuncRecord record = Find(un, ch);
			if (record == null)
			{
				// -1 lets callers tell a missing record apart from address 0.
				return -1;
			}
			return record.addr;
		}

        /// <summary>
        /// 查找记录中寄存元件
        /// </summary>
        /// <param name="un"></param>
        /// <param name="ch">从1开始</param>
        /// <returns></returns>
        public int FindUnit(FuncName un, int ch)
		{
			FuncRecord record = Find(un, ch);
			if (record == null)
			{
				// A missing record gives 0, the same result as a record whose unit is 0.
				return 0;
			}
			return record.unit;
		}

        /// <summary>
        /// 查找记录中寄存元件
        /// </summary>
        /// <param name="un"></param>
        /// <param name="ch">从1开始</param>
        /// <param name="icxx">从1开始</param>
        /// <returns></returns>
        public int FindUnit(FuncName un, int ch, int icxx)
        {
            FuncRecord record = Find(un,  ch, icxx);
            if (record == null)
            {
                return 0;
            }
            return record.unit;
        }

        /// <summary>
		/// 查找功能项对应通道数
		/// </summary>
		/// <param name="un"></param>
		/// <returns>通道数</returns>
		public int FindChan(FuncName un)
		{
			if (this.list == null || this.list.Count == 0)
			{
				return -1;
			}
			// Counts the records carrying this code. An empty table gives -1, but a filled table
			// without this code gives 0.
			return this.list.FindAll(a => a.code == (ushort)un).Count;
		}

		public override string ToString()
		{
			string msg;

			// Size counts record bytes only, without the start byte. Three records give Count=3
			// and 3 × FuncRecord.Size in four hex digits.
			msg = "funcList: Count=" + (this.list == null ? "0  Size=0x0000" : this.list.Count + " Size =0x" + (this.list.Count * FuncRecord.Size).ToString("X4")) + " start=" + this.start;
			for (int i = 0, c = list.Count; i < c; i++)
			{
				msg = msg + "\n" + list[i].ToString();
			}
			return msg;
		}

		public FuncList Clone()
		{
			FuncList dest = new FuncList(this);
			return dest;
		}
	}
}
