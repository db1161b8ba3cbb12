/*
 * Marks an ice zone that reports entry and exit to any character collision controller with the Ice
 * collision type. When overlap checking on start is enabled, OnStart destroys the area if another
 * child of its parent already holds an IceArea or if it overlaps another IceArea. It then passes
 * the overlaps to the shared detection.
 */
using H.Games.Ski2D.Gameplay.Characters;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Colliders.Objects
{
  public class IceArea : BasicCollider
  {

    protected override void OnStart()
    {
      SetBaseValues();

      if (!getOverlapedCollidersOnStart)
        return;
      if (IsGroupAlreadySpawnedIceArea())
        DestroyThisObject();

      var overlappedObjects = CollidersUtility.GetOverlappedColliders(gameObject);
      foreach (var overlappedObject in overlappedObjects)
        if (overlappedObject != this.gameObject && overlappedObject.GetComponent<IceArea>() != null)
          DestroyThisObject();

      CollidersUtility.OverlappedCollidersDetecting(gameObject, canBeDestroyedOnSpawning, overlappedObjects);
    }

    /// <summary>
    /// Scans the parent's other children, including their descendants, for an IceArea. The object
    /// must have a parent.
    /// </summary>
    bool IsGroupAlreadySpawnedIceArea()
    {
      var parent = transform.parent;
      for (int i = 0; i < parent.childCount; i++)
      {
        var child = parent.GetChild(i);
        if (child.gameObject != this.gameObject && child.GetComponentInChildren<IceArea>() != null)
          return true;
      }
      return false;
    }

    void DestroyThisObject()
    {
      // Detaching first takes the object out of its parent's children at once, since Destroy takes
      // effect only at the end of the frame, so later sibling checks no longer see it.
      transform.SetParent(null);
      Destroy(this.gameObject);
    }

    void SetBaseValues()
    {
      canBeDestroyedOnSpawning = false;
      collisionType = CollisionType.Ice;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
      var characterController = other.gameObject.GetComponent<CharacterCollisionController>();
      if (characterController != null)
        characterController.EnterArea(collisionType);
    }

    void OnTriggerExit2D(Collider2D other)
    {
      var characterController = other.gameObject.GetComponent<CharacterCollisionController>();
      if (characterController != null)
        characterController.ExitArea(collisionType);
    }
  }
}
