using System;

namespace WindowsFormsDSP
{
    /// <summary>
    /// MCU firmware image to be written to a device's flash.
    /// </summary>
    public class ProductMcu : ICloneable
    {
        public byte[] arry_mcu;
        /// <summary>
        /// Build UID and Cnd of the device the image is written to.
        /// </summary>
        public string UID;
        public string Cnd;

        public uint Size
        {
            get { return arry_mcu == null ? 0 : (uint)arry_mcu.Length; }
        }

        /// <summary>
        /// Takes the device's build UID and Cnd. Returns true when there is nothing to write.
        /// </summary>
        public virtual bool SetUID(string uid, string cnd)
        {
            UID = uid;
            Cnd = cnd;
            return Size == 0;
        }

        public virtual object Clone()
        {
            ProductMcu mcu = (ProductMcu)MemberwiseClone();
            mcu.arry_mcu = arry_mcu == null ? null : (byte[])arry_mcu.Clone();
            return mcu;
        }
    }
}
