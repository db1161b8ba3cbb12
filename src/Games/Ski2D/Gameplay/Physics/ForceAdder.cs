/*
 * On Start, pushes the body once with a random force along its local axes, drawing x and y each
 * from its own range, and sets a random spin from angularRange.
 */
using H.Games.Ski2D.Auxiliaries;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Physics
{
  [RequireComponent(typeof(Rigidbody2D))]
  public class ForceAdder : MonoBehaviour
  {
    [SerializeField]
    MinMaxRange xRange;
    [SerializeField]
    MinMaxRange yRange;
    [SerializeField]
    MinMaxRange angularRange;

    void Start()
    {
      var body = GetComponent<Rigidbody2D>();
      body.AddRelativeForce(new Vector2(xRange.GetRandom(), yRange.GetRandom()));
      body.angularVelocity = angularRange.GetRandom();
    }
  }
}
