using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("World")]
    public class ExamplesTests
    {
        readonly World world;
        public ExamplesTests(World world) { this.world = world; }

        // Job 31: each scroll example fills its view with twenty cells showing "Cell 0" to "Cell 19".
        [Theory]
        [InlineData("Example01")]
        [InlineData("Example02")]
        [InlineData("Example03")]
        public void ExampleSceneFillsItsViewWithTwentyCells(string scene)
        {
            try
            {
                world.Do("load " + scene);
                world.Do("wait 0.1");
                string[] shown = UnityEngine.Object.FindObjectsOfType<Text>()
                    .Where(t => t.transform.parent != null && t.transform.parent.parent == world.Find("Content").transform)
                    .Select(t => t.text).ToArray();
                Assert.Equal(Enumerable.Range(0, 20).Select(i => "Cell " + i), shown);
            }
            finally { world.Do("load Ski2D"); }
        }

        // Job 31: a pressed cell becomes the selected one; a drag moves every cell by the same distance.
        [Fact]
        public void PressedCellIsSelectedAndADragScrollsEveryCell()
        {
            try
            {
                world.Do("load Example02");
                world.Do("wait 0.1");
                world.Do("tap Cell(Clone) 5");
                Assert.Equal("selected Cell 4; y 0 -100 -200", world.Find("ViewState").GetComponent<Text>().text.Substring(0, 30));

                world.Do("drag ScrollView 0 250");
                Assert.StartsWith("selected Cell 4; y 250 150 50 -50", world.Find("ViewState").GetComponent<Text>().text);
                world.Do("drag ScrollView 0 -5000");
                Assert.StartsWith("selected Cell 4; y 0 -100", world.Find("ViewState").GetComponent<Text>().text);
            }
            finally { world.Do("load Ski2D"); }
        }

        // Job 31: a pad that moves the mouse presses nothing; a press with the VR cursor over the target presses it once.
        [Fact]
        public void TheVRCursorPressesWhatItIsOverOncePerPress()
        {
            try
            {
                world.Do("load VRCursor");
                foreach (string pad in new[] { "OnTarget", "Away", "OnTarget", "OnTarget" }) world.Do("tap Mouse " + pad);
                Assert.Equal("pressed 1", world.Find("Target").GetComponent<Text>().text);
                world.Do("tap VRTarget");
                Assert.Equal("pressed 2", world.Find("Target").GetComponent<Text>().text);
            }
            finally { world.Do("load Ski2D"); }
        }

        // Job 30: the app events menu's button logs its event through the SDK and sets its status.
        [Fact]
        public void AppEventsButtonLogsItsEvent()
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            try
            {
                world.Do("load FBMenus");
                Console.SetOut(output);
                world.Do("gui Log FB App Event");
                Assert.Contains("[FB] LogAppEvent fb_mobile_achievement_unlocked", output.ToString());
                Assert.Equal("Logged FB.AppEvent", world.Find("AppEvents status").GetComponent<Text>().text);

                // Job 30: the product typed into the Pay menu's field goes to the SDK.
                world.Do("type Product: coins_100");
                world.Do("gui Call Pay");
                Assert.Contains("[FB] Canvas.Pay coins_100", output.ToString());
            }
            finally
            {
                Console.SetOut(console);
                world.Do("load Ski2D");
            }
        }
    }
}
