// Stand-in for Unity's engine.
namespace UnityEngine { }
