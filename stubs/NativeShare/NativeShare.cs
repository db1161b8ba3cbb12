// Stand-in for the NativeShare plugin: a component that prints what it was asked to share.
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public void Share(string body, string filePath = null, string url = null, string subject = "")
    {
        Debug.Log("[NativeShare] text=\"" + body + "\" file=" + filePath + " url=" + url + " subject=" + subject);
    }
}
