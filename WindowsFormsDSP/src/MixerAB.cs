/*
 * Holds a single on/off byte for a mixer block and converts it to and from the byte layout shared
 * with the other MixerBass types, where it takes exactly one byte.
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsDSP {
	public class MixerAB: MixerBass {
		/// <summary>
		/// Only 0 or 1 is accepted when parsing.
		/// </summary>
		public byte enable;

		public override int Length {
			get {
				//1 enable
				return 1;
			}
		}

		public MixerAB() {
			enable = 0;
		}

		/// <summary>
		/// Reads the byte at index and records index as addr. Returns false with error text if the
		/// array is too short, or if the value is above 1, in which case enable is left unchanged.
		/// </summary>
		public override bool ArryToData(byte[] data, int index) {
			bool bResult = true;
			error = null;

			if(index + Length > data.Length) {
				error += string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, Length);
				return false;
			}
			addr = index;

			if(data[index] <= 1) {
				enable = data[index];
			} else {
				bResult = false;
			}

			if(!bResult) {
				error += string.Format("Array[{0}] = {1}", index, data[index]);
			}

			return bResult;
		}

		public override bool ArryToData(byte[] data) {
			bool bResult = true;
			error = null;

			if(data.Length != Length) {
				error += string.Format("Array.Length({0})!={1}", data.Length, Length);
				return bResult;
			}

			if(data[0] <= 1) {
				enable = data[0];
			} else {
				bResult = false;
			}

			if(!bResult) {
				error += string.Format("Array = {0}", data[0]);
			}
			return true;
		}

		public override byte[] GetBytes() {
			return new byte[] { enable };
		}

		public override string ToString() {
			return string.Format("MixerAB enable:{0}", enable);
		}

		/// <summary>
		/// Copies the flag and always returns null.
		/// </summary>
		public string Set(MixerAB ms) {
			enable = ms.enable;
			return null;
		}

		public override object Clone() {
			return MemberwiseClone();
		}
	}
}
