/*
 * Each test publishes its own article pages under a random folder on the fake site and adds an
 * item whose rules wrap Any in the tags around each field. It then runs the item through
 * gatherr.aspx and checks both the report and the rows stored in Soft.
 */
using Xunit;

namespace BKCollection.Tests;

[Collection("app")]
public class GatherTests(App app)
{
    /// <summary>
    /// Placeholder in each rule for the text to capture: "&lt;i&gt;" + Any + "&lt;/i&gt;" run
    /// against "&lt;i&gt;From1&lt;/i&gt;" is expected to give From1.
    /// </summary>
    const string Any = @"\[lanlevel\.com]";
    /// <summary>
    /// A fresh folder for each test instance keeps these pages and item names apart from other
    /// tests on the shared site.
    /// </summary>
    readonly string dir = Guid.NewGuid().ToString("N");
    readonly Browser b = new(app);

    // A list page with relative, root-relative and ./ links and a next list page; article 3 goes on over a second page.
    string Publish()
    {
        string list = $"/{dir}/list.html";
        app.Pages[list] = $"<ul class=\"l\"><a href=\"a1.html\">1</a><a href=\"/{dir}/a2.html\">2</a><a href=\"./a3.html\">3</a></ul><a class=\"next\" href=\"List2.html\">";
        app.Pages[$"/{dir}/List2.html"] = "<ul class=\"l\"><a href=\"a4.html\">4</a></ul>";
        for (int i = 1; i <= 4; i++)
            app.Pages[$"/{dir}/a{i}.html"] = $"<h1>{dir} {i}</h1><div id=\"c\">Text{i} AD-JUNK<img src=\"img/p{i}.png\">SPAM</div>"
                + $"<i>From{i}</i><b>Author{i}</b><u>2026-01-0{i}</u>" + (i == 3 ? "<a class=\"np\" href=\"a3_2.html\">" : "");
        app.Pages[$"/{dir}/a3_2.html"] = "<div id=\"c\">Page2</div>";
        return app.SiteUrl.TrimEnd('/') + list;
    }

    /// <summary>
    /// TB_Filter lists, one per line, the strings that the expected content no longer contains.
    /// </summary>
    int AddItem(string num = "0", string title = "<h1>" + Any + "</h1>")
    {
        b.SignIn();
        return b.AddItem(("TB_GatherName", dir), ("TB_ListUrl", Publish()), ("TB_ListArea", $"<ul class=\"l\">{Any}</ul>"),
            ("TB_ListNextUrl", $"<a class=\"next\" href=\"{Any}\">"), ("TB_PageUrl", $"<a href=\"{Any}\">"), ("TB_Title", title),
            ("TB_Content", $"<div id=\"c\">{Any}</div>"), ("TB_PageNextUrl", $"<a class=\"np\" href=\"{Any}\">"), ("TB_From", $"<i>{Any}</i>"),
            ("TB_Author", $"<b>{Any}</b>"), ("TB_Date", $"<u>{Any}</u>"), ("TB_Filter", "AD-JUNK\r\nSPAM"), ("TB_Num", num));
    }

    [Fact]
    public void RunStoresEachArticleOnceAndASecondRunNone()
    {
        int id = AddItem();
        string page = b.Get($"gatherr.aspx?id={id}");
        for (int i = 1; i <= 4; i++)
            Assert.Contains($"<br>{app.SiteUrl}{dir}/a{i}.html<font color='blue'>添加成功</font>", page);
        Assert.EndsWith("采集完成，本次采集任务数：4", page);
        var soft = App.Soft(id);
        Assert.Equal(4, soft.Count);
        for (int i = 1; i <= 4; i++)
        {
            Assert.Equal($"{dir} {i}", soft[i - 1]["STitle"]);
            // AD-JUNK and SPAM are gone, the relative image path becomes absolute against the
            // article's URL, and article 3 gets the text of its second page appended.
            Assert.Equal($"Text{i} <img src=\"{app.SiteUrl}{dir}/img/p{i}.png\">" + (i == 3 ? "Page2" : ""), soft[i - 1]["SContent"]);
            Assert.Equal([$"From{i}", $"Author{i}", $"2026-01-0{i}"], [soft[i - 1]["SFrom"], soft[i - 1]["SAuthor"], soft[i - 1]["SDateAndTime"]]);
        }
        page = b.Get($"gatherr.aspx?id={id}");
        // The second run reports all four as already present, still counts four tasks and stores
        // no new rows.
        Assert.Equal(4, page.Split("<font color='green'>已经存在</font>").Length - 1);
        Assert.EndsWith("采集完成，本次采集任务数：4", page);
        Assert.Equal(4, App.Soft(id).Count);
    }

    [Fact]
    public void CountStopsTheRun()
    {
        int id = AddItem(num: "2");
        Assert.EndsWith("采集完成，本次采集任务数：2", b.Get($"gatherr.aspx?id={id}"));
        Assert.Equal(2, App.Soft(id).Count);
    }

    [Fact]
    public void ArticleWhoseTitleRuleFindsNothingIsReportedAndNotStored()
    {
        // The articles put their titles in h1, so an h2 rule matches nothing.
        int id = AddItem(title: $"<h2>{Any}</h2>");
        Assert.Contains($"{dir}/a1.html<font color='red'>部分内容获取失败</font>", b.Get($"gatherr.aspx?id={id}"));
        Assert.Empty(App.Soft(id));
    }

    [Fact]
    public void RunOfMissingItemSaysSo()
    {
        b.SignIn();
        // int.MaxValue is taken as an id that no test creates.
        Assert.EndsWith("你选择的项目可能已经被删除!", b.Get("gatherr.aspx?id=2147483647"));
    }
}
