/*
 * Plays the room-fixing minigame in stages. ToWallpapers hangs the frame and the handle and picks
 * the second wallpaper choice; ToPictures rolls out wallpaper at three spots and hammers the
 * picture nail. Each test appends steps to these stages or changes the manager's options before
 * running them. Shown reads the sprites of the three numbered images of one name, so the tests can
 * match them against the manager's option arrays.
 */
using System.Linq;
using Elnetec.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Elnetec.Tests
{
    public class RoomFixingTests : GameTest
    {
        static readonly string[] ToWallpapers =
        {
            "wait 2.5", "drag Frame FrameGuide", "wait 2.5", "tap FrameHammer", "wait 1.5", "tap FrameHammer", "wait 2.5",
            "drag Handle HandleGuide", "wait 2.5", "tap Screwdriver", "wait 1.5", "tap Screwdriver", "wait 2.5",
            "tap WallpaperChoice#2", "wait 2.5",
        };
        static readonly string[] ToPictures =
        {
            "drag WallpaperTool 462,150", "wait 2.5", "drag WallpaperTool 662,150", "wait 2.5",
            "drag WallpaperTool 862,150", "wait 2.5", "tap PictureHammer", "wait 2",
        };

        static Sprite[] Shown(string name) => Enumerable.Range(1, 3).Select(i => Host.Find(name + "#" + i).GetComponent<Image>().sprite).ToArray();

        [Fact]
        public void PlayedThroughFinishesWithSuccess()
        {
            Play("roomfixing", ToWallpapers.Concat(ToPictures).Append("drag Picture PictureGuide").Append("wait 5").ToArray());
            var m = Object.FindObjectOfType<RoomFixingManager>();
            // The second choice was tapped, so the picked option is the one whose Selection is the
            // sprite at index 1; Single also requires that no other option shares that sprite.
            var picked = m.WallpaperOptions.Single(o => o.Selection == Shown("WallpaperChoice")[1]);
            // Every placed wallpaper must be fully rolled out and show the picked option's Placed
            // sprite.
            Assert.All(m.PlacedWallpapers, w => Assert.Equal((1f, picked.Placed), (w.Progress, w.WallpaperImage.sprite)));
            Assert.All(m.FrameNails.Append(m.PictureNail), n => Assert.True(n.NailHead.activeSelf));
            Assert.Equal(2, Count("sound: room_fixing_electric_screwdriver"));
            Assert.True(m.DoorOpen.activeSelf);
            AssertFinishedWithSuccess();
        }

        [Fact]
        public void WallpaperProgressOnlyGrows()
        {
            // Down to y 450 and back up: the wallpaper's top is at y 714, the tool is held 50 above the finger.
            Play("roomfixing", ToWallpapers.Append("drag WallpaperTool 462,450 462,700").ToArray());
            var wallpaper = Object.FindObjectOfType<RoomFixingManager>().PlacedWallpapers[0];
            var rolls = Count("sound: room_fixing_roll_out_wallpaper");
            // Moving back down to 600 after reaching 700 must keep the progress at its peak. The
            // lowest point was the finger at 450 plus 50, which is 500, and 714 minus 500 is 214,
            // giving 214/600. The move must also add no new roll sound.
            Type("drag WallpaperTool 462,600", "wait 1");
            Assert.Equal(214f / 600, wallpaper.Progress, 3);
            Assert.Equal(rolls, Count("sound: room_fixing_roll_out_wallpaper"));
        }

        [Fact]
        public void FewerOptionsThanSlotsRepeatTheLast()
        {
            Play("roomfixing");
            var m = Object.FindObjectOfType<RoomFixingManager>();
            // Cutting both option lists to two leaves three slots for two options; both options
            // must appear among the first two slots, and the third slot must repeat the second
            // slot's sprite.
            m.WallpaperOptions = m.WallpaperOptions.Take(2).ToArray();
            m.PictureOptions = m.PictureOptions.Take(2).ToArray();
            Type(ToWallpapers.Concat(ToPictures).ToArray());
            // Both lists are checked the same way, with names sorted so that slot order does not
            // matter.
            foreach (var (options, shown) in new[] { (m.WallpaperOptions.Select(o => o.Selection), Shown("WallpaperChoice")), (m.PictureOptions, Shown("Picture")) })
            {
                Assert.Equal(options.OrderBy(s => s.name), shown.Take(2).OrderBy(s => s.name));
                Assert.Same(shown[1], shown[2]);
            }
        }
    }
}
