/*
 * Defines the shared contract for mixer blocks that round-trip through a byte array, plus an
 * input-by-output gain matrix built on it. Each MixerNM cell is a 6-byte MixerIn (4-byte float
 * gain, then mute, then phase). The cells follow a start byte that must be 1 and are ordered
 * output-major, so cell o*CountInt + i holds input i into output o. Parsing checks that mute and
 * phase are 0 or 1 and reports the first bad cell in Error. Set copies between matrices of
 * different sizes, muting the cells the source lacks.
 */
using System;
using System.Collections.Generic;

namespace WindowsFormsDSP {
	public abstract class MixerBass {
		/// <summary>
		/// addr is the offset last given to the indexed ArryToData; error is reset to null at the
		/// start of each parse and text is appended when problems are found.
		/// </summary>
		protected int addr;
		protected string error;

		public abstract bool ArryToData(byte[] data, int index);

		public abstract bool ArryToData(byte[] data);

		public abstract byte[] GetBytes();

		public abstract object Clone();

		public int Addr {
			get { return addr; }
		}

		public string Error {
			get { return error; }
		}

		/// <summary>
		/// Serialized size in bytes; derived classes override it and their parsers bounds-check
		/// against it.
		/// </summary>
		public virtual int Length {
			get { return 0; }
		}
	}

	public class MixerIn {
		public float gain;
		public byte mute;
		public byte phase;

		private string error;

		public string Error {
			get { return error; }
		}

		/// <summary>
		/// The gain bytes are in the machine's byte order, as BitConverter produces them.
		/// </summary>
		public byte[] GetBytes() {
			byte[] GByte = new byte[6];//4(float) + 1(mute) +1(phase)

			Array.Copy(BitConverter.GetBytes(gain), GByte, 4);
			GByte[4] = mute;
			GByte[5] = phase;

			return GByte;
		}

		/// <summary>
		/// Requires exactly 6 bytes; mute and phase are not range-checked here, unlike in MixerNM's
		/// parsers.
		/// </summary>
		public bool ArrayToData(byte[] data) {
			bool bResult = true;
			error = null;

			if(6 != data.Length) {
				error += string.Format("Array.Length({0})!={1}", data.Length, 6);
				return false;
			}

			gain = BitConverter.ToSingle(data, 0);
			mute = data[4];
			phase = data[5];

			return bResult;
		}

		public override string ToString() {
			return string.Format("gain:{0} mute:{1} phase:{2}", gain, mute, phase);
		}

		public string Set(MixerIn ms) {
			gain = ms.gain;
			mute = ms.mute;
			phase = ms.phase;
			return null;
		}

		public object Clone() {
			return this.MemberwiseClone();
		}
	}

	public class MixerNM: MixerBass {
		//[4(gain)+1(mute)+1(phase)]*InCount*OutCount+1(用于判断是否有效)
		public byte start = 1;
		public MixerIn[] mixer;

		public int CountInt { get; }
		public int CountOut { get; }

		public override int Length {
			get { return 1 + 6 * CountInt * CountOut; }
		}

		public MixerNM(int ich, int och) {
			CountInt = ich;
			CountOut = och;
			int cnt = CountOut * CountInt;
			mixer = new MixerIn[cnt];

			for(int i = 0; i < cnt; i++) {
				// i is split back into output and input indices, reusing the parameter variables.
				och = i / CountInt;
				ich = i % CountInt;

				mixer[i] = new MixerIn();

				// Outputs numbered below the input count pass their matching input through and
				// mute every other input.
				if(och < CountInt) {
					if(och != ich) {
						mixer[i].mute = 1;
					}
				} else {
					// Any further output mixes all inputs at 20·log10(1/CountInt), truncated to
					// hundredths; e.g. 2 inputs give (int)(-602.06) = -602, so a gain of -6.02.
					int g = (int)(20d * Math.Log10(1d / CountInt) * 100d);
					mixer[i].gain = (float)(g / 100d);
				}
			}
		}

		public MixerNM(MixerNM source) {
			CountInt = source.CountInt;
			CountOut = source.CountOut;
			int cnt = CountOut * CountInt;
			mixer = new MixerIn[cnt];

			for(int i = 0; i < cnt; i++) {
				mixer[i] = (MixerIn)source.mixer[i].Clone();
			}
		}

		public override bool ArryToData(byte[] data, int index) {
			// Index of the first cell with a failed gain read or a mute or phase above 1; -1 while
			// there is none.
			int ind_err = -1;
			bool bResult = true;
			error = null;

			if(index + Length > data.Length) {
				error += string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, Length);
				return false;
			}
			addr = index;

			if(data[index] != 1) {
				bResult = false;
			}

			int len = CountOut * CountInt;
			// Cell i starts at index + 1 + 6*i, with mute 4 and phase 5 bytes after that, which
			// the code writes as 6*i+5 and 6*i+6.
			for(int i = 0; i < len; i++) {
				try {
					mixer[i].gain = BitConverter.ToSingle(data, index + 6 * i + 1);
				} catch {
					if(ind_err < 0) {
						ind_err = i;
					}
					bResult = false;
				}

				// An invalid mute or phase leaves the previous value in place, and the loop
				// continues to the last cell.
				if(data[index + 6 * i + 5] <= 1) {
					mixer[i].mute = data[index + 6 * i + 5];
				} else {
					if(ind_err < 0) {
						ind_err = i;
					}
					bResult = false;
				}

				if(data[index + 6 * i + 6] <= 1) {
					mixer[i].phase = data[index + 6 * i + 6];
				} else {
					if(ind_err < 0) {
						ind_err = i;
					}
					bResult = false;
				}
			}

			// On any failure the start byte's value is recorded first, then the six bytes of the
			// first faulty cell in hex.
			if(!bResult) {
				error += string.Format("Array[{0}] = {1}", index, data[index]);
			}

			if(ind_err >= 0) {
				error += string.Format(",mixer[{0}] Array = ", ind_err);
				for(int i = 0; i < 6; i++) {
					error += string.Format("{0:X2} ", data[index + 1 + ind_err * 6 + i]);
				}
			}

			return bResult;
		}

		public override bool ArryToData(byte[] data) {
			int ind_err = -1;
			bool bResult = true;
			error = null;

			// Whole-array form with the same layout from offset 0; longer arrays are accepted.
			if(Length > data.Length) {
				error += string.Format("Array.Length({0}) < size({1})", data.Length, Length);
				return false;
			}

			if(data[0] != 1) {
				bResult = false;
			}

			int len = CountOut * CountInt;
			for(int i = 0; i < len; i++) {
				try {
					mixer[i].gain = BitConverter.ToSingle(data, 6 * i + 1);
				} catch {
					if(ind_err < 0) {
						ind_err = i;
					}
					bResult = false;
				}

				if(data[6 * i + 5] <= 1) {
					mixer[i].mute = data[6 * i + 5];
				} else {
					if(ind_err < 0) {
						ind_err = i;
					}
					bResult = false;
				}

				if(data[6 * i + 6] <= 1) {
					mixer[i].phase = data[6 * i + 6];
				} else {
					if(ind_err < 0) {
						ind_err = i;
					}
					bResult = false;
				}
			}

			if(!bResult) {
				error += string.Format("Array[0] = {0}", data[0]);
			}

			if(ind_err >= 0) {
				error += string.Format(",mixer[{0}] Array = ", ind_err);
				for(int i = 0; i < 6; i++) {
					error += string.Format("{0:X2} ", data[1 + ind_err * 6 + i]);
				}
			}

			return bResult;
		}

		/// <summary>
		/// Writes start, then each cell's 6 bytes, giving Length bytes for a matrix built by either
		/// constructor.
		/// </summary>
		public override byte[] GetBytes() {
			List<byte> wtArry = new List<byte>();
			wtArry.Add(start);

			int len = mixer.Length;
			for(int i = 0; i < len; i++) {
				wtArry.AddRange(mixer[i].GetBytes());
			}

			return wtArry.ToArray();
		}

		public override string ToString() {
			string tips = string.Format("MixerNM start:{0}", start);

			for(int i = 0; i < mixer.Length; i++) {
				tips += string.Format("\nmixer[{0}]: {1}", i, mixer[i]);
			}

			return tips;
		}

		public void Set(MixerNM ms, out string tips, out string errr) {
			tips = null;
			errr = null;

			if(ms.CountInt != CountInt) {
				tips += string.Format("信号路由输入 源={0} 目标={1}\n", ms.CountInt, CountInt);
			}

			if(ms.CountOut != CountOut) {
				tips += string.Format("信号路由输出 源={0} 目标={1}\n", ms.CountOut, CountOut);
			}

			if(!string.IsNullOrEmpty(tips)) {
				tips += "导入后请确认信号路由是否正确\n";
			}

			// Indices are recomputed with each matrix's own input count; e.g. a 2×2 source into a
			// target of 4 inputs by 2 outputs maps source cell 3 (o 1, i 1) to target cell 5, and
			// target inputs 2 and 3 are muted with gain and phase 0.
			for(int o = 0; o < CountOut; o++) {
				for(int i = 0; i < CountInt; i++) {
					int ind = ms.CountInt * o + i;
					int ind2 = CountInt * o + i;
					if((i < ms.CountInt) && (o < ms.CountOut)) {
						mixer[ind2].Set(ms.mixer[ind]);
					} else {
						mixer[ind2].mute = 1;
						mixer[ind2].gain = 0;
						mixer[ind2].phase = 0;
					}
				}
			}
		}

		/// <summary>
		/// Deep copy through the copy constructor, which clones every MixerIn so the two matrices
		/// share no cells.
		/// </summary>
		public override object Clone() {
			return new MixerNM(this);
		}
	}
}
