using System.Collections.Generic;

namespace WindowsFormsDSP
{
    /// <summary>
    /// The products found by scans. Scan replies come in on the receive threads, so every access
    /// is locked.
    /// </summary>
    public class ProductList
    {
        private readonly List<ProductBase> list = new List<ProductBase>();
        private readonly object locker = new object();

        /// <summary>
        /// Adds a scanned product and routes its messages to the communication hub. Returns false
        /// when a remote product with the same interface, address and ID is listed already.
        /// </summary>
        public bool Add(ProductBase prod)
        {
            lock (locker)
            {
                if (list.Exists(a => a.EntityState == EntityState.Remote && a.io == prod.io && a.ip == prod.ip && a.id == prod.id))
                {
                    return false;
                }
                list.Add(prod);
            }
            if (prod.MessageEvent == null && PublicVar.devices != null)
            {
                prod.MessageEvent = PublicVar.devices.MessageProcess;
            }
            return true;
        }

        /// <summary>
        /// The products on the scan list, that is the remote ones.
        /// </summary>
        public List<ProductBase> FindAllScan()
        {
            lock (locker)
            {
                return list.FindAll(a => a.EntityState == EntityState.Remote);
            }
        }

        /// <summary>
        /// Takes a product off the list.
        /// </summary>
        public void DecScan(ProductBase prod)
        {
            lock (locker)
            {
                list.Remove(prod);
            }
        }
    }
}
