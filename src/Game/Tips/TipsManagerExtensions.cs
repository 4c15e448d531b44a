namespace Game.Tips
{
   /// <summary>
   /// AddTip forms that give a tip's screen position or importance.
   /// </summary>
   public static class TipsManagerExtensions
   {
      public static void AddTip(this TipsManager manager, string message, float expirationTime, Tip.TipPosition position)
      {
         manager.AddTip(new GameTip(message, expirationTime) { Position = position });
      }

      public static void AddTip(this TipsManager manager, string message, float expirationTime = 3f, Care care = Care.Low)
      {
         manager.AddTip(new GameTip(message, expirationTime, (int)care));
      }
   }
}
