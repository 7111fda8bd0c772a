/*
 * Checks user registration against a local RegistryServer by pointing Scenes.registryUrl at it
 * before scene 0 loads. Requests finish asynchronously, so Until pumps frames with short sleeps
 * until its condition holds or 1000 rounds pass; a timeout then shows up as wrong callback counts.
 * Each test counts success and failure callbacks to check which one fired for each attempt.
 */
using System;
using System.Threading;
using Registry;
using UnityEngine;
using Xunit;

public class UsersTests : GameTest
{
    static AppUsers Menu(string url)
    {
        Scenes.registryUrl = url;
        Engine.LoadScene(0);
        Engine.RunFrame(0.02f);
        return AppUsers.Instance;
    }

    static void Until(Func<bool> done)
    {
        // The cap limits the wait to 1000 frames plus about 5 s of sleep.
        for (int i = 0; i < 1000 && !done(); i++)
        {
            Engine.RunFrame(0.02f);
            Thread.Sleep(5);
        }
    }

    [Fact]
    public void PlayerRegistration()
    {
        using var reg = new RegistryServer();
        var u = Menu(reg.Url);
        int ok = 0, fail = 0;
        u.LoginEmailAndRegisterUser("me@example.org", () => ok++, () => fail++);
        Until(() => ok + fail > 0);
        Assert.Equal((1, 0), (ok, fail));
        Assert.True(AppUsers.IsRegistered);
        // The stored user info is JSON-style text that holds the locale, the timezone and the
        // given email.
        foreach (var s in new[] { "\"locale\":", "\"timezone\":", "\"email\":\"me@example.org\"" })
            Assert.Contains(s, AppUsers.UserInfo);
        // already registered: success at once, no request
        u.LoginEmailAndRegisterUser("other@example.org", () => ok++);
        Assert.Equal(2, ok);
        // Waiting and running frames gives any stray request time to arrive, and the info must
        // still hold only the first email.
        Thread.Sleep(300);
        Engine.Run(0.1f);
        Assert.DoesNotContain("other", AppUsers.UserInfo);
    }

    [Fact]
    public void ErrorStatusAndNetworkFailure()
    {
        using var reg = new RegistryServer();
        var u = Menu(reg.Url);
        int ok = 0, fail = 0;
        // An empty email is rejected, so only fail is called.
        u.LoginEmailAndRegisterUser("", () => ok++, () => fail++);
        Until(() => ok + fail > 0);
        Assert.Equal((0, 1), (ok, fail));
        Assert.False(AppUsers.IsRegistered);
        // Disposing the server after taking its Url leaves an address with nothing listening, so
        // the request fails at the network level, and the log hook watches for an "Error: " line
        // to know when it has happened.
        var closed = new RegistryServer();
        u.registryUrl = closed.Url;
        closed.Dispose();
        bool logged = false;
        Application.LogCallback log = (m, s, t) => logged |= m.StartsWith("Error: ");
        Application.logMessageReceived += log;
        u.LoginEmailAndRegisterUser("me@example.org", () => ok++, () => fail++);
        Until(() => logged);
        Application.logMessageReceived -= log;
        Assert.True(logged);
        Assert.Equal((0, 2), (ok, fail)); // a network error calls fail
        Assert.False(AppUsers.IsRegistered);
    }

    [Fact]
    public void Facebook()
    {
        using var reg = new RegistryServer();
        var u = Menu(reg.Url);
        var old = Environment.GetEnvironmentVariable("FB_EMAIL");
        // With FB_EMAIL unset the login fails at once, and once it is set that email gets
        // registered. The old value is restored in finally.
        Environment.SetEnvironmentVariable("FB_EMAIL", null);
        try
        {
            int ok = 0, fail = 0;
            u.LoginFBAndRegisterUser(() => ok++, () => fail++); // cancelled: fail, no profile asked
            Assert.Equal((0, 1), (ok, fail));
            Environment.SetEnvironmentVariable("FB_EMAIL", "fb@example.org");
            u.LoginFBAndRegisterUser(() => ok++, () => fail++);
            // The check is ok + fail > 1 because the earlier failure already counts as one.
            Until(() => ok + fail > 1);
            Assert.Equal((1, 1), (ok, fail));
            Assert.True(AppUsers.IsRegistered);
            Assert.Contains("fb@example.org", AppUsers.UserInfo);
        }
        finally { Environment.SetEnvironmentVariable("FB_EMAIL", old); }
    }
}
