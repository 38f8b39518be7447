public static class LevelScene
{
    public static void Build(bool classic) { throw new System.NotImplementedException(); }
}
