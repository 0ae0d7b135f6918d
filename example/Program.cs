// A short caller of the FTM.Data library: what a desktop program does with it.
using System;
using System.IO;
using FTM.Data.CommandDescription;
using FTM.Data.Commands;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.Commands.Fact;
using FTM.Data.Commands.Person;
using FTM.Data.NextDB;
using FTM.Shared.Commands;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Example
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // A new tree file: the database layer creates its tables; DataManager is the facade over it.
            var path = Path.Combine(Path.GetTempPath(), "ftm-example-" + Guid.NewGuid().ToString("N") + ".ftm");
            using (var db = new FtmDatabaseNext(path))
            using (var dm = new DataManager(db))
            {
                // Every change runs inside a command; its title and description are stored as nodes and rendered to text.
                IPerson ann;
                var command = (CommandBoundary)PersonCommandCreator.Create<CommandCreatePerson>("Ann Lee");
                using (command)
                {
                    ann = dm.People.Create(new PersonData { Name = PersonName.Decode("Ann /Lee/"), Sex = Sex.Female });
                    ((IPersonCommandPostUpdate)command).UpdateCommand((int)ann.ID);
                }
                Console.WriteLine($"command title:       {ConvertHelper.ConvertFromNodeToString(command.Title)}");
                Console.WriteLine($"command description: {ConvertHelper.ConvertFromNodeToString(command.Description)}");

                // A spouse and a child: people are created inside the relative commands and joined to one family.
                var family = new FamilyInfo { FocusPerson = ann };
                using (PersonCommandCreator.Create<CommandCreateSpouse>("Ann Lee", "Tom Lee", (int)ann.ID))
                {
                    var tom = dm.People.Create(new PersonData { Name = PersonName.Decode("Tom /Lee/"), Sex = Sex.Male });
                    family = BusinessRules.Relationships.AttachSpouse(family, tom, "E", dm);
                }
                IPerson mia;
                using (PersonCommandCreator.Create<CommandCreateChild>("Ann Lee", "Mia Lee", (int)ann.ID))
                {
                    mia = dm.People.Create(new PersonData { Name = PersonName.Decode("Mia /Lee/"), Sex = Sex.Female });
                    family = BusinessRules.Relationships.AttachChild(family, mia, dm);
                }
                using (var cmd = FactCommandCreator.Create<CommandCreateFact>())
                {
                    var birth = new FactData(new FactTypeData(dm.FactTypes.Get((FactTypeID)CoreFactTypeId.Birth)), null, Date.Parse("12 May 1990"), null);
                    cmd.Update(birth);
                    cmd.Update(mia);
                    BusinessRules.Facts.CreateFact(mia, birth);
                }

                // Read back from the tree.
                mia = dm.People.Get(mia.ID);
                Console.WriteLine($"people in the tree:  {dm.People.Count}");
                Console.WriteLine($"child:               {mia.Name}, born {mia.Birth?.Date}");
                Console.WriteLine($"her parents:         {mia.Father?.Name} and {mia.Mother?.Name}");
                Console.WriteLine($"Mia is Ann's:       {dm.Kinship.CalculateKinship(ann.ID, mia.ID)}");

                // Undo takes back the last command (the birth fact); redo makes it again.
                CommandManager.Current.Undo();
                Console.WriteLine($"after undo:          born {dm.People.Get(mia.ID).Birth?.Date?.ToString() ?? "(none)"}");
                CommandManager.Current.Redo();
                Console.WriteLine($"after redo:          born {dm.People.Get(mia.ID).Birth?.Date}");
            }
            File.Delete(path);

            // A file command does its own work and is undone and redone through the command manager.
            var file = Path.Combine(Path.GetTempPath(), "ftm-example-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "a note");
            CommandManager.Current.Execute(new CommandDeleteFilesToTemp(new[] { file }));
            Console.WriteLine($"after delete: exists={File.Exists(file)}");
            CommandManager.Current.Undo();
            Console.WriteLine($"after undo:   exists={File.Exists(file)}");
            CommandManager.Current.Redo();
            Console.WriteLine($"after redo:   exists={File.Exists(file)}");
            return 0;
        }
    }
}
