/*
 * Holds the display position of a result column, identified by its name, and round-trips it
 * through JSON. Assigning DisplayIndex raises PropertyChanged, while Copy builds a new instance
 * that carries no event subscribers.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Wellano.Common;
using Wellano.Json;

namespace Wellano.Extractors.Common
{
    public sealed class ColumnOrder : JsonSerializableObject, INotifyPropertyChanged, IShallowCopyable<ColumnOrder>
    {
        private int displayIndex;
        /// <summary>
        /// Private setter: only the constructors and JSON reading assign the name.
        /// </summary>
        public string ResultColumnName { get; private set; }
        public int DisplayIndex
        {
            get { return displayIndex; }
            internal set
            {
                displayIndex = value;
                OnPropertyChanged(nameof(DisplayIndex));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Callers pass nameof explicitly, so the CallerMemberName default is not relied on.
        /// </summary>
        void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged ?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public ColumnOrder()
        {
        }

        /// <summary>
        /// Sets the field directly, so no PropertyChanged is raised; Copy relies on this
        /// constructor.
        /// </summary>
        private ColumnOrder(int displayIndex, string resultColumnName)
        {
            this.displayIndex = displayIndex;
            ResultColumnName = resultColumnName;
        }

        /// <summary>
        /// Goes through the DisplayIndex setter, but a new instance has no subscribers yet, so the
        /// event reaches nobody.
        /// </summary>
        public ColumnOrder(string resultColumnName, int displayIndex)
        {
            ResultColumnName = resultColumnName;
            DisplayIndex = displayIndex;
        }

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case "resultColumnName":
                    ResultColumnName = reader.ReadString();
                    break;
                case "displayIndex":
                    DisplayIndex = reader.ReadInt32();
                    break;
                // Unknown JSON members are skipped here instead of being passed to the base class.
                default:
                    reader.Skip();
                    break;
            }
        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);
            writer.Write("resultColumnName", ResultColumnName);
            writer.Write("displayIndex", DisplayIndex);
        }

        public ColumnOrder Copy() => new ColumnOrder(this.displayIndex, this.ResultColumnName);
    }
}
