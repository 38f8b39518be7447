public static class MenuScene
{
    public static void Build() { throw new System.NotImplementedException(); }
}
