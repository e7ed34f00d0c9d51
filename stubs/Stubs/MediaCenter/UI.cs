// Stand-in for Media Center's UI model types (Microsoft.MediaCenter.UI): plain model items whose
// changes can be observed, choices and images by URI.
using System.Collections;
using System.ComponentModel;

namespace Microsoft.MediaCenter.UI
{
    public class ModelItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void FirePropertyChanged(string property)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
    }

    public class Choice : ModelItem
    {
        IList options;
        object chosen;

        public IList Options
        {
            get { return options; }
            set { options = value; FirePropertyChanged("Options"); }
        }

        public object Chosen
        {
            get { return chosen; }
            set { chosen = value; FirePropertyChanged("Chosen"); }
        }
    }

    public class Image
    {
        public Image(string source)
        {
            Source = source;
        }

        public string Source { get; private set; }

        public override string ToString()
        {
            return Source;
        }
    }
}
