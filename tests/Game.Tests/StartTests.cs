/*
 * Checks that the booted game's active scene is Ski2D and that a user with a non-empty id is
 * signed in.
 */
using H.Framework;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Joins the "World" collection, so the constructor receives the one shared World fixture.
    /// </summary>
    [Collection("World")]
    public class StartTests
    {
        readonly World world;
        public StartTests(World world) { this.world = world; }

        [Fact]
        public void BootLoadsTheStartupSceneAndSignsIn()
        {
            Assert.Equal("Ski2D", SceneManager.GetActiveScene().name);
            Assert.False(string.IsNullOrEmpty(HFramework.Auth.CurrentUser.UId));
        }
    }
}
