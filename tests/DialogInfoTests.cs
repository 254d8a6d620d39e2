using SimpleJSON;
using UnityEngine;
using Xunit;

public class DialogInfoTests
{
    [Fact]
    public void DialogInfoKeepsTheFieldsOfACharInfosEntry()
    {
        JSONNode node = JSON.Parse("[{\"ID\": 3, \"Name\": \"Mamali\", \"R\": 0.5, \"G\": 1, \"B\": 0.25, \"IsPlayer\": true}]");
        DialogInfo info = new DialogInfo(node[0]);

        Assert.Equal(3, info.ID);
        Assert.Equal("Mamali", info.Name);
        Assert.Equal(new Color(0.5f, 1f, 0.25f, 0.5f), info.Color);
        Assert.True(info.IsPlayer);
    }
}
