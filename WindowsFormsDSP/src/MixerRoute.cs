/*
 * Holds a routing table of one byte per output, preceded by a start byte that must be 1 for the
 * data to count as valid. Parsing fills route from a byte array, GetBytes writes the same 1 +
 * CountOut layout back, and Set copies entries from a table that may have a different output
 * count.
 */
using System;
using System.Collections.Generic;

namespace WindowsFormsDSP {
	public class MixerRoute: MixerBass {
		//8(Route)+1(用于判断是否有效)
		public byte start = 1;
		/// <summary>
		/// One entry per output; parsing from a whole array stores values above 8 as 8.
		/// </summary>
		public byte[] route;

		public int CountOut { get; }

		public override int Length {
			get { return 1 + CountOut; }
		}

		public MixerRoute(int count) {
			CountOut = count;
			route = new byte[count];
			for(int i = 0; i < CountOut; i++) {
				route[i] = 0;
			}
		}

		public MixerRoute(MixerRoute source) {
			CountOut = source.CountOut;
			route = new byte[CountOut];
			for(int i = 0; i < CountOut; i++) {
				route[i] = source.route[i];
			}
		}

		public override bool ArryToData(byte[] data, int index) {
			bool bResult = true;
			error = null;

			if(index + Length > data.Length) {
				error += string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, Length);
				return false;
			}
			addr = index;

			// A start byte other than 1 returns false, but the route bytes are still read, here
			// without limiting them to 8.
			if(data[index] != 1) {
				bResult = false;
				error += string.Format("MixerRoute.start={0}", data[index]);
			}

			for(int i = 0; i < CountOut; i++) {
				route[i] = data[index + 1 + i];
			}

			return bResult;
		}

		public override bool ArryToData(byte[] data) {
			bool bResult = true;
			error = null;

			// Longer arrays are accepted; bytes past Length are ignored.
			if(Length > data.Length) {
				error += string.Format("Array.Length({0}) < size({1})", data.Length, Length);
				return false;
			}

			if(data[0] != 1) {
				bResult = false;
				error += string.Format("MixerRoute.start={0}", data[0]);
			}

			for(int i = 0; i < CountOut; i++) {
				byte ch = route[i] = data[1 + i];
				// An out-of-range value is stored as 8 and noted in error without making the
				// result false.
				if(ch > 8) {
					route[i] = 8;
					error += string.Format("MixerRoute.route[{0}]={1}", i, ch);
				}
			}

			return bResult;
		}

		public override byte[] GetBytes() {
			List<byte> wtArry = new List<byte>() { start };
			wtArry.AddRange(route);

			return wtArry.ToArray();
		}

		public override string ToString() {
			string tips = string.Format("{0}.start:{1}", "MixerRoute", start);

			for(int i = 0; i < CountOut; i++) {
				tips += string.Format("\nroute[{0}]: {1}", i, route[i]);
			}

			return tips;
		}

		public void Set(MixerRoute ms, out string tips, out string errr) {
			tips = null;
			errr = null;

			if(ms.CountOut != CountOut) {
				tips += string.Format("信号路由输出 源={0} 目标={1}\n", ms.CountOut, CountOut);
			}

			if(!string.IsNullOrEmpty(tips)) {
				tips += "导入后请确认信号路由是否正确\n";
			}

			// Copies only the overlapping outputs; e.g. target 8 and source 4 copy route[0..3] and
			// leave route[4..7] as they were, while tips reports the mismatch.
			int len = CountOut < ms.CountOut ? CountOut : ms.CountOut;
			for(int i = 0; i < len; i++) {
				route[i] = ms.route[i];
			}
		}

		public override object Clone() {
			return new MixerRoute(this);
		}
	}
}
