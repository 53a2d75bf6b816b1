using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Quabetro.Intermission;
using Quabetro.Intermission.Contracts;
using Quabetro.Model.Contracts;
using Quabetro.Tests.Data;
using Xunit;

namespace Quabetro.Tests.Intermission
{
    [Collection("Database")]
    public class IntermissionTests
    {
        private readonly Database _db;
        private readonly IIntermissionManager _manager;

        public IntermissionTests(Database db)
        {
            _db = db.Clean();
            // the manager as the governor and the intermission screen import it, on the data layer's playlist
            var container = new CompositionContainer(new TypeCatalog(typeof(IntermissionManager)));
            container.ComposeExportedValue(_db.Get<IIntermissionController>());
            _manager = container.GetExportedValue<IIntermissionManager>();
        }

        [Fact]
        public void ManagerRotatesThroughThePlaylistInPlayOrderAndFollowsItsEdits()
        {
            Assert.Null(_manager.Next());
            var playlist = _db.Get<IIntermissionController>();
            var added = playlist.Add(new[] { _db.Content("A", 10), _db.Content("B", 10), _db.Content("C", 10) }).ToArray();
            Func<string> next = () => _manager.Next().Content.Value.Name;

            Assert.Equal(3, _manager.Count);
            Assert.Equal(new[] { "A", "B", "C", "A" }, new[] { next(), next(), next(), next() });

            playlist.MoveUp(playlist.GetAllIntermissions().Where(x => x.ContentId == added[2].ContentId));
            Assert.Equal(new[] { "C", "B", "A" }, new[] { next(), next(), next() });

            playlist.Delete(playlist.GetAllIntermissions().Where(x => x.ContentId == added[2].ContentId).ToArray());
            Assert.Equal(new[] { "B", "A" }, new[] { next(), next() });
        }

        [Fact]
        public void TypeAndSynopsisFlagAnnounceEachChangeOnce()
        {
            var changes = new List<object>();
            _manager.IntermissionTypeChanged += (s, e) => changes.Add(_manager.IntermissionType);
            _manager.ShowSynopsisOnNextUpChanged += (s, e) => changes.Add(_manager.ShowSynopsisOnNextUp);

            _manager.IntermissionType = IntermissionType.Content;
            _manager.IntermissionType = IntermissionType.Content;
            // the intermission screen's forced redraw of the next-up slide
            _manager.IntermissionType = IntermissionType.None;
            _manager.IntermissionType = IntermissionType.Standard;
            _manager.ShowSynopsisOnNextUp = true;
            _manager.ShowSynopsisOnNextUp = true;

            Assert.Equal(new object[] { IntermissionType.Content, IntermissionType.None, IntermissionType.NextUp, true }, changes);
        }
    }
}
