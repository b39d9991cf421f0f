using System;
using System.ComponentModel;

namespace Common.Model
{
    /// <summary>
    /// Base of every record the pages show and edit. The host sets IsChanged when the user edits
    /// the record; autosave writes only changed records. IsChanged and Selected are not offered
    /// for export.
    /// </summary>
    public class Models : INotifyPropertyChanged
    {
        public long ID { get; set; }

        [Browsable(false)]
        public bool IsChanged { get; set; }

        [Browsable(false)]
        public bool Selected { get; set; }

        public ServerMapModel[] ServerMaps { get; set; } = new ServerMapModel[0];

        public DateTime UpdateDate { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Tells the bindings that every property may have changed, e.g. after Selected is set in
        /// code.
        /// </summary>
        public void DataChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }
    }
}
