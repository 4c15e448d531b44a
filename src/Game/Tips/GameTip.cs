using System;

namespace Game.Tips
{
   /// <summary>
   /// A short message shown for a while; a higher priority takes the screen from a lower one.
   /// </summary>
   [Serializable]
   public class GameTip
   {
      public string Message;
      public float ExpirationTime;
      public int Priority;
      public Tip.TipPosition Position = Tip.TipPosition.Center;

      /// <summary>
      /// Unscaled time at which the tip was queued, set by TipsManager.
      /// </summary>
      public float StartTime;

      public GameTip(string message, float expirationTime = 3f, int priority = 0)
      {
         Message = message;
         ExpirationTime = expirationTime;
         Priority = priority;
      }
   }
}
