/*
 * Restarts the game, then hides the result window this button sits under.
 */
using UnityEngine;

namespace H.Internal.Windows
{
    public class RestartGameButton : MonoBehaviour
    {
        public void Retry()
        {
            Common.HCommon.Game.RestartGame();

            var resultWindow = GetComponentInParent<WindowResult>();
            resultWindow.Hide();    
        }   
    }
}
