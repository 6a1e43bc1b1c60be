using Xunit;

public class BuildTests
{
    [Fact]
    public void GameLibraryLoads()
    {
        Assert.NotNull(System.Type.GetType("ProtoBuf.ProtoAfterSerializationAttribute, Assembly-CSharp"));
    }
}
