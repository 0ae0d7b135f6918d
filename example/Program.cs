// A short caller of the FTM.Data library: what a desktop program does with it.
using System;
using System.IO;
using FTM.Data.CommandDescription;
using FTM.Data.Commands;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.Commands.Person;
using FTM.Shared.Commands;

namespace FTM.Data.Example
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Every change runs inside a command; its title and description are stored as nodes and rendered to text.
            var command = (CommandBoundary)PersonCommandCreator.Create<CommandCreatePerson>("Ann Lee");
            using (command)
            {
                // the person would be added here, through DataManager
            }
            Console.WriteLine($"command title:       {ConvertHelper.ConvertFromNodeToString(command.Title)}");
            Console.WriteLine($"command description: {ConvertHelper.ConvertFromNodeToString(command.Description)}");
            Console.WriteLine($"stored description:  {command.Description}");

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
