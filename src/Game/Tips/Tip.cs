namespace Game.Tips
{
   /// <summary>
   /// Placement of a tip on the screen.
   /// </summary>
   public static class Tip
   {
      public enum TipPosition
      {
         Top,
         Center,
         Bottom
      }
   }

   /// <summary>
   /// How much a tip matters; it is the tip's priority, so a more important tip takes the screen
   /// from a less important one.
   /// </summary>
   public enum Care
   {
      Low = 0,
      Middle = 1,
      High = 2
   }
}
