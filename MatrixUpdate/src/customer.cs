/*
 * Holds one string and raises PropertyChanged with the name "com" each time it is assigned.
 */
using System.Collections.Specialized;
using System.ComponentModel;

namespace MatrixUpdate
{
    public class customer : INotifyCollectionChanged, INotifyPropertyChanged
    {
        private string c;

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public string com
        {
            get { return c; }
            set
            {
                c = value;
                // This fires on every assignment, even an unchanged value, and is skipped when no
                // handler is subscribed.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("com"));
                }
            }
        }

    }
}
