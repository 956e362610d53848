/*
 * Logs the first seeded user in through LoginScene, then waits until the plaza server lists that
 * user as a lobby user and GlobalUserInfo holds its id.
 */
using System;
using System.Diagnostics;
using GameNet;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LobbyTests : EngineTest
    {
        [Fact]
        public void LoginConnectsTheLobbyWithTheUsersLobbyLogin()
        {
            TestPlaza.Start();
            Servers.ServerData.User user = TestPlaza.Data.Users[0];
            // The game makes its lobby connection once a run; this test's login is that run's first (no user yet).
            GlobalUserInfo.GetInstance().GetGlobalUserData().dwUserID = 0;
            NewLobbyLink(user.UserID);
            EngineHost.SceneBuilder = name => name == "GameHall";
            new GameObject("Loom", typeof(Loom));
            LoginScene login = new GameObject("LoginScene", typeof(LoginScene)).GetComponent<LoginScene>();
            login.AccountInput.text = user.GameID.ToString();
            login.PasswordInput.text = user.Password;
            login.Login();

            Stopwatch sw = Stopwatch.StartNew();
            // Polls for up to 10 seconds, letting a frame pass and sleeping 5 ms each round. The
            // asserts after the loop then show which of the two conditions failed.
            while (!(TestPlaza.Server.IsLobbyUser(user.UserID) && GlobalUserInfo.getUserID() == user.UserID) && sw.Elapsed.TotalSeconds < 10)
            {
                Frame();
                System.Threading.Thread.Sleep(5);
            }
            Assert.Equal(user.UserID, GlobalUserInfo.getUserID());
            Assert.True(TestPlaza.Server.IsLobbyUser(user.UserID));
        }
    }
}
