using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Ancestry.PersonModel;
using FTM.Data.Commands.TapMedia;
using FTM.Data.PersonModel;
using FTM.Shared.AlbumWalk;
using FTM.Shared.AlbumWalk.Interfaces;
using FTM.Shared.AlbumWalk.SerializationModels;
using FTM.Shared.Commands;
using Newtonsoft.Json;
using TaldaTor.Shared.Interfaces;
using Xunit;

namespace FTM.Data.Tests
{
    public class ExtrasTests
    {
        private static Person FsPerson(string gid, string fsId)
        {
            var p = new Person { Gid = new GID(gid) };
            p.Identifiers.Add(new Identifier { Type = IdentifierType.Ancestry, Value = "A-" + gid });
            if (fsId != null)
                p.Identifiers.Add(new Identifier { Type = IdentifierType.FamilySearch, Value = fsId });
            return p;
        }

        [Fact]
        public void OrdinanceTargetIsFoundAmongTheRelativesByFamilySearchId()
        {
            var containerA = new Container();
            containerA.AddPerson(FsPerson("a-target", "KWZ1-ABC"));
            var containerB = new Container();
            var personB = FsPerson("b", null);
            personB.Family.Add(new FamilyRelation { Type = FamilyRelationType.Spouse, TargetGid = new GID("b-spouse") });
            personB.Family.Add(new FamilyRelation { Type = FamilyRelationType.ChildAdoptive, TargetGid = new GID("b-child") });
            containerB.AddPerson(personB);
            containerB.AddPerson(FsPerson("b-spouse", "KWZ1-ABC"));
            containerB.AddPerson(FsPerson("b-child", "KWZ1-ABC"));
            var baptism = new Event { Type = EventType.Baptism, TargetGid = new GID("a-target") };

            var target = new FamilySearchUtilities().FindTargetForMatchingFsId(baptism, personB, containerA, containerB);

            // The spouse carries the id too, but only child relations count for a baptism.
            Assert.Equal(new GID("b-child"), target);
        }

        [Fact]
        public void EventsAreMatchedWhenTheirTargetsShareTheFamilySearchId()
        {
            var containerA = new Container();
            containerA.AddPerson(FsPerson("x", "LZ9-001"));
            var containerB = new Container();
            containerB.AddPerson(FsPerson("y", "LZ9-001"));
            containerB.AddPerson(FsPerson("z", "LZ9-002"));
            var eventA = new Event { Type = EventType.Endowment, TargetGid = new GID("x") };

            var utilities = new FamilySearchUtilities();
            Assert.Same(eventA, utilities.CheckForMatchingFsId(eventA, new Event { TargetGid = new GID("y") }, containerA, containerB));
            Assert.Null(utilities.CheckForMatchingFsId(eventA, new Event { TargetGid = new GID("z") }, containerA, containerB));
        }

        [Fact]
        public void PreferredEventsKeepOnePerTypeTitleAndTarget()
        {
            var low = new Event { Type = EventType.Baptism, TargetGid = new GID("p1"), Priority = 1 };
            var events = new List<Event>
            {
                new Event { Type = EventType.Baptism, TargetGid = new GID("p1"), Priority = 5 },
                low,
                new Event { Type = EventType.Baptism, TargetGid = new GID("p1") },
                new Event { Type = EventType.Baptism, TargetGid = new GID("p2") },
            };

            var preferred = events.GetPreferred();

            Assert.Equal(2, preferred.Count);
            Assert.Same(low, preferred[0]);
            Assert.Same(events[3], preferred[1]);
        }

        /// <summary>A stand-in IMedia: answers Filename and Backuper (temp files in dir); other members give defaults.</summary>
        private sealed class MediaProxy : RealProxy
        {
            private readonly string _file, _dir;
            private static int _temp;
            public MediaProxy(Type type, string file, string dir) : base(type) { _file = file; _dir = dir; }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result = null;
                switch (call.MethodName)
                {
                    case "get_Filename": result = _file; break;
                    case "get_Backuper": result = new MediaProxy(typeof(IMediaBackuper), _file, _dir).GetTransparentProxy(); break;
                    case "GetTempFilePath": result = Path.Combine(_dir, "temp" + _temp++ + ".img"); break;
                    default:
                        var ret = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                        result = ret.IsValueType && ret != typeof(void) ? Activator.CreateInstance(ret) : null;
                        break;
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        private sealed class OnePool : IAlbumWalkTapFilePool
        {
            public IAlbumWalkTapFile File;
            public IAlbumWalkTapFile this[IMedia tapMedia] => File;
            public IAlbumWalkTapFile CreateTemporary(string p, IAWTapAlbum a = null, IReadOnlyList<Task<IAlbumWalkTapFile>> l = null, int i = 0) => File;
            public IMedia GetAssociatedMedia(IAlbumWalkTapFile tapFile) => null;
            public void Clear() { }
            public void Clear(string tapFilePath) { }
        }

        private static byte[] StoredImage(string tapPath)
        {
            using (var reread = new AlbumWalkTapFile(tapPath, null, null, null, 0, null))
                return File.ReadAllBytes(reread.ImageFilePath);
        }

        [Fact]
        public void TapBackgroundReplaceAndRevertKeepTheOriginalImageInABackup()
        {
            var dir = Path.Combine(Path.GetTempPath(), "ExtrasTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                byte[] original = { 1, 2, 3 }, replacement = { 9, 8 };
                var tapPath = Path.Combine(dir, "story.tap");
                File.WriteAllText(tapPath, JsonConvert.SerializeObject(new AWTapData { ImageName = "bg.jpg", ImageData = Convert.ToBase64String(original) }));
                var newImage = Path.Combine(dir, "new.jpg");
                File.WriteAllBytes(newImage, replacement);
                var pool = new OnePool { File = new AlbumWalkTapFile(tapPath, null, null, null, 0, null) };
                var media = (IMedia)new MediaProxy(typeof(IMedia), tapPath, dir).GetTransparentProxy();
                var manager = new CommandManager();

                manager.Execute(new CommandReplaceTapBackgroundMedia(pool, media, newImage));
                Assert.Equal(replacement, StoredImage(tapPath));
                Assert.True(pool.File.HasBackup);

                manager.Execute(new CommandRevertTapBackgroundMedia(pool, media));
                Assert.Equal(original, StoredImage(tapPath));
                Assert.False(pool.File.HasBackup);

                manager.Undo();
                Assert.Equal(replacement, StoredImage(tapPath));
                Assert.True(pool.File.HasBackup);

                manager.Undo();
                Assert.Equal(original, StoredImage(tapPath));
                Assert.False(pool.File.HasBackup);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
