/*
 * Checks game startup through the shared test harness: a new game opens on the title screen with
 * its start button and extra links, and when no ad is available, loading holds until fifteen
 * seconds pass.
 */
using Common.Audio;
using Common.Managers;
using States;
using Xunit;

namespace Mechanic.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void TheGameStartsOnTheTitleScreen()
        {
            NewGame();

            TitleStateConnector title = (TitleStateConnector)game.TopScreen;
            Assert.Equal("TitleState", Stack);
            Assert.Equal("Title screen", title.titleImage.sprite.name);
            Assert.True(title.leaderboardsGO.activeSelf);
            Assert.True(title.seeOtherGamesGO.activeSelf);
            Assert.Contains("[startButton \"Start\"]", game.Screen());
        }

        [Fact]
        public void LoadingWaitsForAnAdAndGivesUpAfterFifteenSeconds()
        {
            NewGame(adsAvailable: false);
            Assert.Equal("LoadingState", Stack);

            // 14.5 seconds is under the limit, so loading must still be on top; the next second
            // crosses fifteen.
            Wait(14.5f);
            Assert.Equal("LoadingState", Stack);

            Wait(1f);
            Top<TitleState>();
        }
    }
}
