/*
 * Checks sign-in from outside: refusal of a wrong password, the redirect to and from the login
 * page, the frames page and the notice in its top frame.
 */
using Xunit;

namespace BKCollection.Tests;

[Collection("app")]
public class SignInTests(App app)
{
    [Fact]
    public void WrongPasswordIsRefusedAndStaysSignedOut()
    {
        var b = new Browser(app);
        Assert.StartsWith("账号或者密码错误!", b.SignIn("wrong"));
        b.Get("mainn.aspx");
        Assert.Contains("login211.aspx?ReturnUrl=", b.Url);
    }

    [Fact]
    public void PageAskedBeforeSignInRedirectsToLoginThenIsShown()
    {
        var b = new Browser(app);
        b.Get("mainn.aspx");
        Assert.EndsWith("/login211.aspx?ReturnUrl=%2fmainn.aspx", b.Url);
        // The login form's action keeps ReturnUrl, so posting it lands back on mainn.aspx.
        b.Post(("Username", "admin"), ("Password", "admin"), ("Submit", "登录"));
        Assert.EndsWith("/mainn.aspx", b.Url);
        Assert.Contains("DGGatherList", b.Html);
    }

    [Fact]
    public void SignInWithoutReturnUrlLandsOnTheFrames()
    {
        var b = new Browser(app);
        b.SignIn();
        Assert.EndsWith("/index.htm", b.Url);
        Assert.Contains("src=\"topp.aspx\"", b.Html);
        Assert.Contains("src=\"mainn.aspx\"", b.Html);
    }

    [Fact]
    public void TopFrameShowsThanksWhenNoticeCannotBeFetchedElseTheNoticeAsText()
    {
        var b = new Browser(app);
        b.SignIn();
        Assert.Contains("<span id=\"LbNote\">感谢你使用", b.Get("topp.aspx"));
        // Until "/" is published the site answers 404 and the thanks text shows; after that, the
        // marquee's inner markup is expected as escaped text. The entry stays in place for later
        // tests.
        app.Pages["/"] = "<marquee a>\n<b>Hi</b>\n</marquee>";
        Assert.Contains("&lt;b&gt;Hi", b.Get("topp.aspx"));
    }
}
