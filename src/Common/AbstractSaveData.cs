/*
 * Abstract ScriptableObject base for save data that can merge with another save, report whether it
 * is local, and save itself locally.
 */
using UnityEngine;

namespace H.Common
{
    [System.Serializable]
    public abstract class AbstractSaveData : ScriptableObject 
    {
        protected bool isLocal;
    
        public abstract void MergeSave(AbstractSaveData mergeWith);
        
        public abstract bool IsLocal { get; }
        
        public abstract void SaveLocally();
    }
}
