/*
 * Tests MappingEntryViewModel, which wraps a MappingEntry pairing a left and a right field name
 * and checks each name against its side's field list. A name that is set but absent from its list
 * marks the entry invalid and not editable. The Create helper wires the delete and change
 * callbacks into optional lists, so a test can see which entries reported themselves and how
 * often.
 */
using System.Collections.Generic;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Data.Synchronization.UI;
using Xunit;

namespace BackEnd.Tests.UI
{
    public class MappingEntryViewModelTests
    {
        /// <summary>
        /// The view model checks names against these arrays, so any name not listed here counts as
        /// missing.
        /// </summary>
        private static readonly FieldDefinition[] LeftFields = { new FieldDefinition("Id", "Id", "Int32"), new FieldDefinition("Title", "Title", "String") };
        private static readonly FieldDefinition[] RightFields = { new FieldDefinition("Key", "Key", "Int32"), new FieldDefinition("Name", "Name", "String") };

        /// <summary>
        /// With a null list the null-conditional call makes the callback do nothing. The delete
        /// callback is passed before the change callback.
        /// </summary>
        private static MappingEntryViewModel Create(string left, string right, List<MappingEntryViewModel> changed = null, List<MappingEntryViewModel> deleted = null)
        {
            var entry = new MappingEntry { LeftFieldName = left, RightFieldName = right };
            return new MappingEntryViewModel(entry, LeftFields, RightFields,
                                             vm => deleted?.Add(vm), vm => changed?.Add(vm));
        }

        [Theory]
        [InlineData("Title", "Name", true)]
        [InlineData("Missing", "Name", false)]   // a field the left entity no longer has
        [InlineData("Title", "Missing", false)]
        [InlineData(null, null, true)]           // a new, empty entry
        public void A_field_missing_from_the_entity_makes_the_entry_invalid_and_locked(string left, string right, bool valid)
        {
            // Null names count as valid, so only a set name missing from its field list makes the
            // entry invalid, and in every case here editability matches validity.
            var entry = Create(left, right);

            Assert.Equal(valid, entry.IsValid);
            Assert.Equal(valid, entry.IsEditable);
        }

        [Fact]
        public void Empty_field_names_show_the_placeholder_and_picking_a_field_clears_the_invalid_mark()
        {
            var changed = new List<MappingEntryViewModel>();
            var entry = Create(null, "Missing", changed);
            // A null left name is shown as the placeholder text instead of an empty string.
            Assert.Equal("<mapping.empty>", entry.LeftField);
            Assert.False(entry.IsValid);

            // Picking a known right field makes the entry valid and fires the change callback
            // exactly once for this entry. The entry still stays not editable.
            entry.RightField = "Name";

            Assert.True(entry.IsValid);
            Assert.False(entry.IsEditable);
            Assert.Equal(new[] { entry }, changed);
        }

        [Fact]
        public void Delete_is_offered_only_while_the_entry_is_enabled()
        {
            var deleted = new List<MappingEntryViewModel>();
            var entry = Create("Title", "Name", deleted: deleted);

            // While IsEnabled holds false, the delete command is hidden and executing it never
            // reaches the delete callback.
            entry.IsEnabled.Value = false;
            Assert.False(entry.DeleteCommand.IsVisible);
            entry.DeleteCommand.Execute();
            Assert.Empty(deleted);

            entry.IsEnabled.Value = true;
            entry.DeleteCommand.Execute();
            // Once the entry is enabled again, a single execution reports the entry to the delete
            // callback exactly once.
            Assert.Equal(new[] { entry }, deleted);
        }
    }
}
