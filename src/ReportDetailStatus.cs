/*
 * Holds one Visibility value that starts Collapsed and raises PropertyChanged through Notify only
 * when it really changes, so bindings to DetailVisibility update.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Order
{
    public class ReportDetailStatus : INotifyPropertyChanged
    {
        protected void Notify(string propName)
        {
            // With no subscribers the event is null, so invoking it unchecked would throw.
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
      
        public event PropertyChangedEventHandler PropertyChanged;



        public ReportDetailStatus()
        {
            _DetailVisibility = System.Windows.Visibility.Collapsed;
        }

    

        System.Windows.Visibility _DetailVisibility;
        public System.Windows.Visibility DetailVisibility
        {
            get { return _DetailVisibility; }
            set
            {
                // Equal assignments return early, so no notification fires.
                if (_DetailVisibility == value) return;
                _DetailVisibility = value;
                Notify("DetailVisibility");
            }
        }


    }

}
