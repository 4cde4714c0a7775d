using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Services;
using Xunit;

namespace WellbeingMobile.Tests.Core
{
    // P2: robot map data (crumbs in metres) turned into marching-squares cells of 0.1 m for drawing.
    [Collection(CoreContainerCollection.Name)]
    public class MarchingSquareMapTests
    {
        [Fact]
        public async Task LiveMap_TurnsASessionCrumbIntoCellsAndPlacesTheRobot()
        {
            // The cloud service is only asked for a persistent map, and this session names none.
            var mapsHandler = new MapsHandler(null, CoreContainer.Resolve<IRvcMapDataTranslationService>());
            var session = new RvcMapCleaningSession
            {
                // The crumb's transform moves it to the origin.
                Crumbs = new List<Crumb> { new Crumb { T = 4, XY = new[] { 1.5f, 2.5f } } },
                Transforms = new List<CrumbTransformation> { new CrumbTransformation { T = 4, XYA = new[] { 1.5f, 2.5f, 0f } } },
                RobotPose = new RobotPose { XYA = new[] { 1.2f, 3.4f, 90f } },
                RobotPoseReliable = true,
            };

            var maps = await mapsHandler.RefreshLiveMapLazy(ApplianceID.FromString("950011384934000295087076"), null, session);
            var map = maps[RvcMapType.SessionMap];
            var cells = map.GetIEnumerableIsoSets().Select(s => (line: s.isoline.ToList(), band: s.isoband.ToList())).ToList();

            // Cells within 1.625 of the point: a 3x3 block switched on, plus the squares around it: 4x4.
            Assert.Equal(16, cells.Count);
            Assert.Equal(4, cells.Count(c => c.line.Count == 0 && c.band.Count == 4));
            Assert.Equal(12, cells.Count(c => c.line.Count == 2));
            // The pose is scaled to cells with x and y swapped, like the crumbs.
            var (x, y, a) = map.ObjectPosition.Value;
            Assert.Equal((34.0, 12.0, 90.0), (Math.Round(x, 3), Math.Round(y, 3), Math.Round(a, 3)));
            // The bounds keep the cells (-2..1) and a 4.875-cell margin around the robot.
            var bounds = map.Bounds;
            Assert.Equal((-2, -2, 41, 19), (bounds.X, bounds.Y, bounds.Width, bounds.Height));
        }

        [Fact]
        public void CaseTables_OutlineExactlyTheSwitchedOnCorners()
        {
            // Case bits 1, 2, 4, 8 are the corners (0,0), (1,0), (1,1), (0,1) of a square.
            var corners = new (float x, float y)[] { (0, 0), (1, 0), (1, 1), (0, 1) };
            for (var isoCase = 0; isoCase < 16; isoCase++)
            {
                var on = corners.Select((corner, i) => (isoCase & (1 << i)) != 0).ToArray();
                // The contour crosses each side whose two corners differ, at its midpoint.
                var crossings = Enumerable.Range(0, 4).Where(i => on[i] != on[(i + 1) % 4])
                    .Select(i => ((corners[i].x + corners[(i + 1) % 4].x) / 2, (corners[i].y + corners[(i + 1) % 4].y) / 2));
                var band = MarchingSquaresMatrix.Isobands[isoCase].Select(p => (p[0], p[1])).ToHashSet();
                var line = MarchingSquaresMatrix.Isolines[isoCase].SelectMany(segment => segment).Select(p => (p[0], p[1])).ToHashSet();

                Assert.True(line.SetEquals(crossings), $"isoline of case {isoCase}");
                Assert.True(band.SetEquals(corners.Where((corner, i) => on[i]).Concat(crossings)), $"isoband of case {isoCase}");
            }
        }
    }
}
