/*
 * Adds, edits and deletes items through the pages as a signed-in user, and finds each item again
 * in mainn.aspx by the row that links to its id.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace BKCollection.Tests;

[Collection("app")]
public class ItemTests(App app)
{
    readonly string name = "item-" + Guid.NewGuid().ToString("N");

    Browser SignedIn()
    {
        var b = new Browser(app);
        b.SignIn();
        return b;
    }

    // The list's row of an item, found by its link to gatherr.aspx.
    static string Row(string list, int id) =>
        Regex.Match(list, $"<tr>(?:(?!</tr>).)*gatherr\\.aspx\\?id={id}\".*?</tr>", RegexOptions.Singleline).Value;

    [Fact]
    public void AddedItemIsListed()
    {
        var b = SignedIn();
        // b.Html is still mainn.aspx, loaded by AddItem.
        int id = b.AddItem(("TB_GatherName", name), ("TB_ListUrl", "http://127.0.0.1/list.html"));
        Assert.Contains($"<td>{name}</td><td>http://127.0.0.1/list.html</td>", Row(b.Html, id));
    }

    [Fact]
    public void EditShowsTheItemAndSavesAChangedName()
    {
        var b = SignedIn();
        // DownImg "是" picks the first radio; DownFlash is left at its default, which is expected
        // to be the second.
        int id = b.AddItem(("TB_GatherName", name), ("TB_Title", "<h1>\\[lanlevel\\.com]</h1>"), ("TB_Num", "7"), ("DownImg", "是"));
        b.Get($"GatherEdit.aspx?id={id}");
        Assert.Contains("你目前的操作：编辑项目", b.Html);
        Assert.Contains($"value=\"{name}\"", b.Html);
        // The edit page puts the rule back HTML-encoded, with < escaped and > left as it is.
        Assert.Contains("value=\"&lt;h1>\\[lanlevel\\.com]&lt;/h1>\"", b.Html);
        Assert.Contains("value=\"7\"", b.Html);
        Assert.Matches("id=\"DownImg_0\"[^>]*checked", b.Html);
        Assert.Matches("id=\"DownFlash_1\"[^>]*checked", b.Html);
        // Post resends every field the edit page shows, so only the name changes.
        Assert.StartsWith("修改成功!", b.Post(("TB_GatherName", name + "-new"), ("Bt_GatherAdd", "保存")));
        Assert.Contains($"<td>{name}-new</td>", Row(b.Get("mainn.aspx"), id));
    }

    [Fact]
    public void EditOfMissingItemSaysSo()
    {
        Assert.StartsWith("你选择的项目可能已经被删除或者不存在!!", SignedIn().Get("GatherEdit.aspx?id=2147483647"));
    }

    [Fact]
    public void DeleteButtonRemovesTheRow()
    {
        var b = SignedIn();
        int id = b.AddItem(("TB_GatherName", name));
        // The row's link calls __doPostBack with its control id in encoded quotes; posting that id
        // as __EVENTTARGET fires it as a click would.
        b.Post(("__EVENTTARGET", Regex.Match(Row(b.Html, id), "__doPostBack\\(&#39;(.*?)&#39;").Groups[1].Value));
        Assert.DoesNotContain(name, b.Html);
        Assert.DoesNotContain(name, b.Get("mainn.aspx"));
    }
}
