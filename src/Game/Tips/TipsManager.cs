/*
 * Keeps a list of timed, prioritised text tips and, every frame, picks the one the tip UI should
 * show, pushing a change to the UI only when the chosen tip differs from the current one.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Constants;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Game.Tips
{
   public class TipsManager : AutoMonoSingleton<TipsManager>
   {
      public TipsUIController UIContoller;
      [SerializeField]
      private GameTip _currentTip;
      public List<GameTip> _tips = new List<GameTip>(1);
      
      private void Start()
      {
         UIContoller.SetActive(false);
      }

      public void AddTip(string message,float expirationTime = 3f,int priority = 0)
      {
         AddTip(new GameTip(message, expirationTime, priority));
      }
      /// <summary>
      /// The Care value, cast to int, becomes the priority.
      /// </summary>
      public void AddTip(string message, Care care, float expirationTime = 3f) { AddTip(message, expirationTime, (int)care); }
      
      public void AddTip(GameTip tip)
      {
         // A tip whose text is already queued is dropped, so repeated calls do not stack.
         if (_tips.Any(x => x.Message == tip.Message))
            return;
         
         // Unscaled time keeps tips expiring while the game's time scale is zero.
         tip.StartTime = Time.unscaledTime;
         _tips.Add(tip);
      }

      private GameTip CalculateActiveTip()
      {
         int i = 0;
         while (i < _tips.Count)
         {
            var tip = _tips[i];
            if (Time.unscaledTime > tip.StartTime + tip.ExpirationTime)
            {
               _tips.Remove(tip);
               // Removal shifts the next tip into index i, so i is not advanced.
               continue;
            }

            // The first tip in insertion order with priority at least the current tip's wins; with
            // current priority 2 and tips of priority 0 and 3, the priority 3 tip is chosen. A
            // null result hides the panel, and on the next frame any tip qualifies.
            if (_currentTip != null &&
                tip.Priority < _currentTip.Priority)
            {
               i++;
               continue;
            }
            
            return tip;
         }

         return null;
      }

      public GameTip CurrentTip
      {
         get { return _currentTip; }
         set
         {
            if (_currentTip == value)
               return;
            _currentTip = value;
            UIContoller.SetTip(_currentTip);
         }
      }

      private void Update()
      {
         CurrentTip = CalculateActiveTip();
      }
   }
}
