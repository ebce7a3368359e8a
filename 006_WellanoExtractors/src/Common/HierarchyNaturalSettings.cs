/*
 * Holds the natural-layout options that HierarchyNaturalResult reads. A default value is stored as
 * null, meaning LevelCount 10 or a false flag, so the fields hold only values that differ from the
 * defaults. These nullable fields are written to JSON under the field names. Reading JSON goes
 * through the property setters, so defaults collapse back to null, and a levelTexts entry raises
 * PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Wellano.Json;

namespace Wellano.Extractors.Common
{
    public sealed class HierarchyNaturalSettings : JsonSerializableObject, IDeepCopyable, INotifyPropertyChanged
    {
        private uint? levelCount;
        private bool? levelTexts;
        private bool? fillEmptyLevels;
        private bool? leavesOnly;

        public uint LevelCount
        {
            get => this.levelCount.GetValueOrDefault(10);
            set => this.levelCount = value != 10 ? value : null;
        }
        public bool LevelTexts
        {
            get => this.levelTexts ?? false;
            set
            {
                // False is stored as null. Only this property raises PropertyChanged, and it does
                // so on every set, even when the value is unchanged.
                this.levelTexts = !value ? null : true;
                NotifyPropertyChanged();
            }
        }
        public bool FillEmptyLevels
        {
            get => this.fillEmptyLevels ?? false;
            set => this.fillEmptyLevels = !value ? null : true;
        }
        public bool LeavesOnly
        {
            get => this.leavesOnly ?? false;
            set => this.leavesOnly = !value ? null : true;
        }
        public HierarchyNaturalSettings() {}
        public object ObjectCopyDeep() => new HierarchyNaturalSettings(this);
        /// <summary>
        /// Copies the raw nullable fields without using the setters, so no PropertyChanged event
        /// fires.
        /// </summary>
        public void CopyFrom(HierarchyNaturalSettings copyFrom)
        {
            if (copyFrom is null)
                throw new ArgumentNullException(nameof(copyFrom));

            this.fillEmptyLevels = copyFrom.fillEmptyLevels;
            this.leavesOnly = copyFrom.leavesOnly;
            this.levelCount = copyFrom.levelCount;
            this.levelTexts = copyFrom.levelTexts;
        }
        public event PropertyChangedEventHandler? PropertyChanged;

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case nameof(this.fillEmptyLevels):
                    FillEmptyLevels = reader.ReadBoolean();
                    return;
                case nameof(this.leavesOnly):
                    LeavesOnly = reader.ReadBoolean();
                    return;
                case nameof(this.levelCount):
                    // The count is read as a 16-bit unsigned number, so only values up to 65535
                    // can be read back.
                    LevelCount = (uint)reader.ReadUInt16();
                    return;
                case nameof(this.levelTexts):
                    LevelTexts = reader.ReadBoolean();
                    return;
                default:
                    base.ReadJsonProperty(reader, member);
                    return;
            }
        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);

            writer.Write(nameof(this.fillEmptyLevels), this.fillEmptyLevels);
            writer.Write(nameof(this.leavesOnly), this.leavesOnly);
            // Widened to long? before writing; null, standing for the default of 10, stays null.
            writer.Write(nameof(this.levelCount), (long?)this.levelCount);
            writer.Write(nameof(this.levelTexts), this.levelTexts);
        }

        /// <summary>
        /// Backs ObjectCopyDeep; the fields are nullable value types, so the copy is independent,
        /// and the new instance starts with no PropertyChanged subscribers.
        /// </summary>
        private HierarchyNaturalSettings(HierarchyNaturalSettings copyFrom) => CopyFrom(copyFrom);
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") =>
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
