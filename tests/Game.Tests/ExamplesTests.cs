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
            }
            finally
            {
                Console.SetOut(console);
                world.Do("load Ski2D");
            }
        }
    }
}
