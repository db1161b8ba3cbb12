/*
 * Gathers the Ski2D game's enums and small interfaces: movement and direction, collision
 * categories, player body parts, sounds, layers and tags, scene loading, object pooling, camera
 * control and UI windows. Nothing here holds state. The enums only label cases, and the interfaces
 * only declare the calls that gameplay, pooling and UI classes implement.
 */
using UnityEngine;

namespace H.Games.Ski2D.Enums
{
    public enum DirectionType
    {
        Left,
        Right,
        Top,
        Bottom
    }
}

namespace H.Games.Ski2D.Gameplay.Cameras
{
    public interface IMovingCamera
    {
        void StartMoving();
        void StopMoving();
    }
}

namespace H.Games.Ski2D.Gameplay.Characters.Player
{
    public interface IPlayerSetter
    {
        /// <summary>
        /// IsPlayerSet lets a caller check whether SetPlayer has already supplied a
        /// PlayerBehaviour.
        /// </summary>
        bool IsPlayerSet { get; }
        void SetPlayer(PlayerBehaviour playerBehaviour);
    }
}

namespace H.Games.Ski2D.Gameplay.Characters.Player.View
{
    public enum PlayerPartType
    {
        Hairs,
        Head,
        Body,
        Pants,
        SkisRoot,
        LeftSki,
        RightSki,
        Scarf,
        Hat
    }
}

namespace H.Games.Ski2D.Gameplay.Colliders
{
    /// <summary>
    /// Starting at -1 pushes the numbering of the other members down by one, so Tree is 0, Stone is
    /// 1 and so on up to Character at 6, and NotColliding stays outside the 0-based range.
    /// </summary>
    public enum CollisionType
    {
        NotColliding = -1,
        Tree,
        Stone,
        Wall,
        Crack,
        Ice,
        Coin,
        Character
    }
}

namespace H.Games.Ski2D.Gameplay.GameplayInput
{
    public enum MovementType
    {
        MoveForward,
        MoveLeft,
        MoveRight
    }
}

namespace H.Games.Ski2D.Gameplay.Sounds
{
    public enum SoundType
    {
        TurnLeft,
        TurnRight,
        CrashStone,
        CrashTree,
        CoinCollect,
        Death,
        BonusFlags
    }
}

namespace H.Games.Ski2D.Loading
{
    public interface ISceneLoader
    {
        void ReloadScene();
        /// <summary>
        /// LoadScene takes a string, so a SceneName must be converted first;
        /// SceneName.Gameplay.ToString() gives "Gameplay".
        /// </summary>
        void LoadScene(string sceneName);
    }

    public enum SceneName
    {
        Gameplay
    }
}

namespace H.Games.Ski2D.Prefabs
{
    /// <summary>
    /// CanBeStoredInPool reports whether StoreInPool may take the object. OnRestoreFromPool is the
    /// hook for an object taken back out of the pool.
    /// </summary>
    public interface IPoolingObject
    {
        bool CanBeStoredInPool { get; }
        void OnRestoreFromPool();
        void StoreInPool();
    }
}

namespace H.Games.Ski2D.Tags
{
    public enum LayersType
    {
        TopCollider,
        Player,
        Ski,
        Enemy,
        IgnoredCollision
    }

    public enum TagType
    {
        Controller,
        Collider,
        UI,
        Gamestate,
        IceTrail,
        Enemy,
        MainCamera,
        Player
    }
}

namespace H.Games.Ski2D.UserInterface
{
    public interface IuiController
    {
        /// <summary>
        /// The type is written fully qualified because IWindow is declared in a different namespace
        /// from this interface.
        /// </summary>
        H.Games.Ski2D.UserInterface.Windows.IWindow OpenedWindow { get; set; }
    }
}

namespace H.Games.Ski2D.UserInterface.Windows
{
    public interface IWindow
    {
        GameObject Content { get; }
        bool IsOpened { get; }
        void Open();
        void Close();
    }
}
