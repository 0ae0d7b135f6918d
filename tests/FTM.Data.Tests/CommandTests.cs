/*
 * Runs the command layer on a fresh CommandManager for each test. Each command creator is checked
 * against the plain title and description its node text renders to. A file-deleting command is run
 * through execute, undo and redo on real files in a temp folder. The collection definition makes
 * every class tagged "CommandManager" run one at a time, because they all replace the same static
 * CommandManager.Current.
 */
using System;
using System.IO;
using System.Linq;
using FTM.Data.CommandDescription;
using FTM.Data.Commands;
using FTM.Data.Commands.Category;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.Commands.Guests;
using FTM.Data.Commands.Merge;
using FTM.Data.Commands.Person;
using FTM.Data.Commands.Relationship;
using FTM.Data.Commands.RelativeHints;
using FTM.Data.Commands.Repository;
using FTM.Shared.Commands;
using Xunit;

namespace FTM.Data.Tests
{
    /// <summary>
    /// DisableParallelization stops the classes in this collection from overlapping each other or
    /// other collections while they swap the shared manager.
    /// </summary>
    [CollectionDefinition("CommandManager", DisableParallelization = true)]
    public class CommandManagerCollection
    {
    }

    /// <summary>The commands share CommandManager.Current, so these tests run alone, each on a fresh manager.</summary>
    [Collection("CommandManager")]
    public class CommandTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts with an empty undo and
        /// redo history.
        /// </summary>
        public CommandTests() => CommandManager.Current = new CommandManager();

        [Fact]
        public void CreatorsGiveTheTitleAndDescriptionTheirTemplatesSay()
        {
            // Each case builds a command and names the text its title and description must render
            // to. The relative-hint creator gets its count through UpdateCommand after creation,
            // so 6 becomes "6 relative hints deleted".
            var cases = new (Func<IDisposable> create, string title, string description)[]
            {
                (() => PersonCommandCreator.Create<CommandCreatePerson>("Ann Lee"), "Ann Lee", "Person added: Ann Lee"),
                (() => RelationshipCommandCreator.Create<CommandDetachPerson>(5, "Ann Lee"), "Ann Lee", "Relationship removed"),
                (() => MergeCommandCreator.Create<CommandMergeMedia>(3), "Media", "3 media items merged"),
                (() => GuestsCommandCreator.Create<CommandDeleteGuest>(2), "Guests", "2 guests deleted"),
                (() => RepositoryCommandCreator.Create<CommandEditRepository>(7, "Town hall"), "Town hall", "Repository edited: Town hall"),
                (() => CategoryCommandCreator.Create<CommandRemoveCategory>(4), "Delete categories", "4 categories deleted"),
                (() => { var c = RelativeHintsCommandCreator.Create<CommandDeleteRelativeHint>(); c.UpdateCommand(6); return c; },
                    "Relative hints", "6 relative hints deleted"),
            };

            foreach (var (create, title, description) in cases)
            {
                // Disposing the command closes its boundary, so one case's command ends before the
                // next one starts.
                using (var command = (CommandBoundary)create())
                {
                    Assert.Equal(title, Render(command.Title));
                    Assert.Equal(description, Render(command.Description));
                }
            }
        }

        [Fact]
        public void FileCommandIsUndoneAndRedone()
        {
            // A unique folder under the temp path keeps runs apart. The nested "sub" folder and
            // the repeated name a.jpg check that files with the same name in different folders
            // each return to their own path.
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cmdtest-" + Guid.NewGuid().ToString("N"))).FullName;
            var sub = Directory.CreateDirectory(Path.Combine(dir, "sub")).FullName;
            var files = new[] { Path.Combine(dir, "a.jpg"), Path.Combine(dir, "b.txt"), Path.Combine(sub, "a.jpg") };
            foreach (var f in files)
            {
                // Each file holds its own path as content, so the undo check proves the right
                // content came back to the right place.
                File.WriteAllText(f, f);
            }

            var manager = CommandManager.Current;
            manager.Execute(new CommandDeleteFilesToTemp(files));
            Assert.DoesNotContain(files, File.Exists);

            manager.Undo();
            Assert.All(files, f => Assert.Equal(f, File.ReadAllText(f)));

            manager.Redo();
            Assert.DoesNotContain(files, File.Exists);
            // After Redo the command is again the newest one executed, so nothing is left to redo.
            Assert.False(manager.CanRedo);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Turns stored node text into the string a user would see.
        /// </summary>
        private static string Render(string node) => ConvertHelper.ConvertFromNodeToString(node);
    }
}
