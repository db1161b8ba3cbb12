// Stand-in for the Facebook SDK's example scaffolding (Facebook.Unity.Example.MenuBase): a menu drawn with OnGUI, its buttons, status and result handling.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        // What the menu shows under its buttons: set by the menus and by HandleResult.
        protected string Status { get; set; } = "Ready";

        protected abstract void GetGui();

        // Each frame: the menu's own controls, then its status line.
        void OnGUI()
        {
            GUILayout.BeginVertical();
            GetGui();
            GUILayout.Label(Status);
            GUILayout.EndVertical();
        }

        protected bool Button(string label) => GUILayout.Button(label);

        protected void LabelAndTextField(string label, ref string text)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(label);
            text = GUILayout.TextField(text);
            GUILayout.EndHorizontal();
        }

        // The outcome of an SDK call: its error, its cancellation or its raw answer goes to the log,
        // and the status says which it was.
        protected void HandleResult(IResult result)
        {
            if (result == null)
            {
                Status = "Null Response";
                LogView.AddLog(Status);
                return;
            }
            if (!string.IsNullOrEmpty(result.Error))
            {
                Status = "Error - Check log for details";
                LogView.AddLog("Error Response: " + result.Error);
            }
            else if (result.Cancelled)
            {
                Status = "Cancelled - Check log for details";
                LogView.AddLog("Cancelled Response: " + result.RawResult);
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                Status = "Success - Check log for details";
                LogView.AddLog("Success Response: " + result.RawResult);
            }
            else
            {
                Status = "Empty Response";
                LogView.AddLog(Status);
            }
        }
    }
}
