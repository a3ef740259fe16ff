using UnityEngine;
using System.Collections.Generic;
using Utils;

/// <summary>
/// This is the main camera class, manages the main camera and
/// has details about properties to follow an object or how to shake,
/// how to bind to scene, configure active shakes and planned moves.
/// </summary>
namespace CameraControl
{
    /// <summary>
    /// Main CameraControl component.
    /// 
    /// Use SetShake, SetPlannedMove to configure one single shake or planned move or AddShake, AddPlannedMove and ClearShakes
    /// to configure a series.
    /// </summary>
    public class CameraControl : MonoBehaviourSingleton<CameraControl>
    {
        public FollowingConfig followingConfig;
        public ShakingConfig shakingConfig;

        public bool boundToScene;
        public Rect sceneRect = new Rect(0, 0, 0, 0); /// rect that the camera view is kept inside
		
        private CameraFollower m_follower;      
        private ShakeSequencer m_shakeSequencer;
        private PlannedMoveSequencer m_plannedMoveSequencer;

        private CameraModifiers m_cameraModifiers;

        private void Awake()
        {                
            name = "Camera";
            
            // Awake needs a Camera before anything below reads it, so one is added if missing.
            if (camera == null)
            {
                gameObject.AddComponent<Camera>();
            }
			
            camera.orthographic = true;
            transform.eulerAngles = new Vector3();
            transform.localScale = Vector3.one;

            // This is checked before tagging itself. Any other MainCamera-tagged object with a
            // different camera is destroyed as a whole GameObject, so Camera.main resolves to this
            // one.
            GameObject other = GameObject.FindWithTag("MainCamera");
            if (other != null)
            {
                Camera otherCamera = other.GetComponent<Camera>();
                if (otherCamera != camera)
                {
                    Destroy(other);
                }
            }

            tag = "MainCamera";

            // define camera modifiers and configure sequencers
            m_cameraModifiers = new CameraModifiers(camera); 
            // The base is seeded from the current position so the first Apply does not move the
            // camera to the origin.
            m_cameraModifiers.basePosition = transform.localPosition;

            m_follower = new CameraFollower(m_cameraModifiers, followingConfig);
            m_shakeSequencer = new ShakeSequencer(m_cameraModifiers, shakingConfig);
            m_plannedMoveSequencer = new PlannedMoveSequencer(m_cameraModifiers, transform);
        }

		private void Update()
        {
            // Order matters. The follower queues moves, then shakes and planned moves update the
            // base and offsets, then Apply writes them to the transform.
            m_follower.Update();
            m_shakeSequencer.Update();
            m_plannedMoveSequencer.Update();
            m_cameraModifiers.Apply();
            
            // Bounding runs after Apply and changes only the transform. basePosition is left as it
            // is, so the next Apply starts again from the unbounded base.
            if (boundToScene) BoundCameraToScene();
		}

        /// <summary>
        /// Bounds camera to scene.
        /// </summary>
        private void BoundCameraToScene()
        {
            Rect worldRect = GetWorldRect();
            // The default zero-sized rect lands here, which skips bounding and logs a warning
            // every frame.
            if (sceneRect.width * sceneRect.height <= 0)
            {
                Debug.LogWarning(" Invalid sceneRect size: " + sceneRect);
                return;
            }

            // Shrinks the view in 0.1 steps until it fits the scene. Apply rewrites
            // orthographicSize from its base each frame, so this shrinking repeats every frame.
            while (sceneRect.width < worldRect.width || sceneRect.height < worldRect.height)
            {
                camera.orthographicSize -= .1f;
                worldRect = GetWorldRect();
            }

            Rect final = new Rect(worldRect);
            // The view is centered on the position Apply just wrote.
            final.center = transform.position;

            // Each axis is shifted back inside the scene. For example, scene x 0..20 with an
            // 8-wide view centered at 2 gives xMin -2, so x becomes 0 and the center 4.
            if (final.xMin < sceneRect.xMin)
            {
                final.x = sceneRect.xMin;
            }
            else if (final.xMax > sceneRect.xMax)
            {
                final.x = sceneRect.xMax - final.width;
            }

            if (final.yMin < sceneRect.yMin)
            {
                final.y = sceneRect.yMin;
            }
            else if (final.yMax > sceneRect.yMax)
            {
                final.y = sceneRect.yMax - final.height;
            }

            // z is kept, since the 2D rect carries none.
            transform.localPosition = (Vector3)final.center + new Vector3(0, 0, transform.localPosition.z);
        }

        /// <summary>
        /// Get the world rect that is inside this camera.
        /// </summary>
        public Rect GetWorldRect()
        {
            if (camera != null)
            {
               return CameraWorldRectGenerator.Generate(camera);
            }

            // An empty rect is returned when there is no camera.
            return new Rect();
        }
        
        /// <summary>
        /// Shake this camera with a certain type of shake and reset other shakes.
        /// </summary>
        public void SetShake(Shake shake)
        {
            ClearShakes();
            AddShake(shake);
        }

        /// <summary>
        /// Add new sequential/parallel shake to camera.
        /// </summary>
        public void AddShake(Shake shake)
        {
            m_shakeSequencer.AddLast(shake);
        }

        /// <summary>
        /// Clear any shake this camera has.
        /// </summary>
        public void ClearShakes()
        {
            m_shakeSequencer.Clear();
        }

        /// <summary>
        /// Makes a complex shake in the camera location and reset other planned moves.
        /// </summary>
        public void SetPlannedMove(PlannedMove move)
        {
            ClearPlannedMoves(); 
            AddPlannedMove(move);
        }

        /// <summary> 
        /// Add a sequential/parallel planned move to this camera.
        /// </summary>
        public void AddPlannedMove(PlannedMove move)
        {
            m_plannedMoveSequencer.AddLast(move);
        }

        /// <summary>
        /// Clear this camera's planned moves.
        /// </summary>
        public void ClearPlannedMoves()
        {
            m_plannedMoveSequencer.Clear();
        }
    }

    /// <summary>
    /// Camera follower configuration class, allows choosing a transform to following,
    /// and whether the camera will do a fov change with the object speed.
    /// </summary>
    [System.Serializable]
    public class FollowingConfig
    {
        public enum FollowMoveType
        {
            SIMPLE,
            SMOOTH,
        }

        public Transform transform;
        public bool allowFovChange;
        public FollowMoveType moveType;
        public MinMax fovMinMax = new MinMax(5, 10);
        public MinMax speedMinMax = new MinMax(0, 5);
    }

    /// <summary>
    /// Lower level class that is actually responsible for following the camera.
    /// </summary>
    internal class CameraFollower
    {
        // these really small values can cause lags with the dynamic fov system 
        // since they make the object really far away all the time.
        private const float MIN_DISTANCE_TO_MOVE = 0.01f;
			
        private CameraModifiers m_cameraModifiers;
        private FollowingConfig m_config;
        private PlannedMove m_lastPlannedMove;

        public CameraFollower(CameraModifiers cameraModifiers, FollowingConfig config)
        {
            m_cameraModifiers = cameraModifiers;
            m_config = config;

            m_lastPlannedMove = null;
        }

        /// <summary>
        /// Update the move.
        /// </summary>
        public void Update()
        {
            if (m_config.transform != null)
            {
                // Only one follow move is queued at a time. Follow moves have zero duration, so
                // each counts as done once it has started.
                if (m_lastPlannedMove == null || m_lastPlannedMove.IsDone())
                {
                    // Moves are queued only when the target is farther than MIN_DISTANCE_TO_MOVE
                    // from the base position.
                    if (Vector2.Distance(
                            m_config.transform.position.ToVector2(), 
                            m_cameraModifiers.basePosition.ToVector2()) > MIN_DISTANCE_TO_MOVE)
                    {
                        m_lastPlannedMove = CreatePlannedMove();
                        // The move is queued through the singleton, so a CameraControl instance
                        // must exist.
                        CameraControl.Get().AddPlannedMove(m_lastPlannedMove);
                    }               
                }

                if (m_config.allowFovChange)
                {
                    if (m_config.transform.rigidbody2D != null)
                    {
                        float speed = m_config.speedMinMax.Clamp(m_config.transform.rigidbody2D.velocity.magnitude);
                        float fov = speed.MapRange(m_config.speedMinMax, m_config.fovMinMax);

                        // The size moves half the remaining gap per second toward the clamped
                        // target. For example, base 5, target 10 and dt 0.02 add 0.05.
                        m_cameraModifiers.baseOrthographicSize += 
                            (Time.deltaTime * ((m_config.fovMinMax.Clamp(fov) - m_cameraModifiers.baseOrthographicSize) / 2));
                    }
                    else Debug.LogWarning("allowFovChange was set, but the transform doesn't contain rigidbody!");
                }
            }
        }

        /// <summary> 
        /// Create a planned move to move to the position wished. Accordingly with its configuration.
        /// </summary>
        private PlannedMove CreatePlannedMove()
        {
            Vector2 newPosition = m_config.transform.position.ToVector2();
            PlannedMove finalMove;
            switch (m_config.moveType)
            {                
                // Any unlisted move type falls back to SIMPLE.
                default:
                case FollowingConfig.FollowMoveType.SIMPLE:
                    finalMove = new SimpleCameraFollowPlannedMove(newPosition);
                    break;
                case FollowingConfig.FollowMoveType.SMOOTH:
                    finalMove = new SmoothCameraFollowPlannedMove(newPosition);
                    break;
            }

            return finalMove;
        }

        /// <summary>
        /// Simply moves camera to a destination instantly.
        /// </summary>
        public class SimpleCameraFollowPlannedMove : PlannedMove
        {
            public SimpleCameraFollowPlannedMove(Vector2 destination)
                : base(destination, 0) { }

            public override Vector2 GetCurrentPosition()
            {
                return m_destination;
            }
        }

        public class SmoothCameraFollowPlannedMove : PlannedMove
        {
            public SmoothCameraFollowPlannedMove(Vector2 destination)
                : base(destination, 0) { }

            public override Vector2 GetCurrentPosition()
            {
                return m_destination;
            }
        }
    }

    /// <summary>
    /// Is used by Camera control to get all the shake and tween moves 
    /// and configure the right parameters to change.
    /// </summary>
    internal class CameraModifiers
    {
        private Camera m_camera;
        private Vector3 m_basePosition;
        private float m_baseAngle;
        private float m_baseOrthographicSize;

        private List<Vector3> m_positionOffsets = new List<Vector3>();
        private List<float> m_angleOffsets = new List<float>();
        private List<float> m_orthographicSizeOffsets = new List<float>();
      
        public CameraModifiers(Camera camera)
        {
            // The setter ignores null and keeps the previous camera and base size.
            this.camera = camera;
        }

        /// <summary> 
        /// Set the camera and modify the base orthographic size to the camera.
        /// </summary>
        public Camera camera
        {
            set
            {
                if (value != null)
                {
                    m_camera = value;
                    m_baseOrthographicSize = m_camera.orthographicSize;
                }
            }
        }

        /// <summary> 
        /// Get and set the base camera position.
        /// </summary>
        public Vector3 basePosition
        {
            set
            {
                m_basePosition = value;
            }

            get
            {
                return m_basePosition;
            }
        }

        /// <summary>
        /// Get and set the base camera angle.
        /// </summary>
        public float baseAngle
        {
            set
            {
                m_baseAngle = value;
            }

            get
            {
                return m_baseAngle;
            }
        }

        /// <summary>
        /// Gets and sets the base orthographic size of the camera.
        /// </summary>
        public float baseOrthographicSize
        {
            set
            {
                m_baseOrthographicSize = value;
            }

            get
            {
                return m_baseOrthographicSize;
            }
        }

        /// <summary>
        /// Add position offset from base position.
        /// </summary>
        public void AddPositionOffset(Vector3 value)
        {
            m_positionOffsets.Add(value);
        }

        /// <summary>
        /// Add angle offset from base position.
        /// </summary>
        public void AddAngleOffset(float value)
        {
            m_angleOffsets.Add(value);
        }

        /// <summary>
        /// Add orthographic size offset (for simulating fov and simplicity) from base orthographic size.
        /// </summary>
        public void AddOrthographicSizeOffset(float value)
        {
            m_orthographicSizeOffsets.Add(value);
        }

        /// <summary>
        /// Apply camera modifiers accordingly to base ones and offsets.
        /// </summary>
        public void Apply()
        {
            if (m_camera != null)
            {
                Vector3 total = Vector3.zero;
                foreach (Vector3 offset in m_positionOffsets)
                {
                    total += offset; 
                }

                // Offsets are consumed by each Apply, so a shake must add them again every frame
                // or they vanish.
                m_camera.transform.localPosition = m_basePosition + total;
                m_positionOffsets.Clear();

                float totalAngle = 0;
                foreach (float offset in m_angleOffsets)
                {
                    totalAngle += offset;            
                }

                // Only the z rotation is driven, and x and y are always zeroed.
                m_camera.transform.localEulerAngles = new Vector3(0, 0, m_baseAngle + totalAngle);
                m_angleOffsets.Clear();

                float totalOrthographicSize = 0;
                foreach (float offset in m_orthographicSizeOffsets)
                {
                    totalOrthographicSize += offset;         
                }

                // The final size is the base plus this frame's offsets. Offsets are added, not
                // scaled.
                m_camera.orthographicSize = m_baseOrthographicSize + totalOrthographicSize;
                m_orthographicSizeOffsets.Clear();
            }
        }
    }

    /// <summary>
    /// Heart of camera bounding system.
    /// </summary>
    internal static class CameraWorldRectGenerator
    {
        /// <summary>
        /// Generate rect using the main camera.
        /// </summary>
        public static Rect Generate()
        {
            return Generate(Camera.main);
        }

        /// <summary>
        /// Generate a rect space using camera top-left and bottom-right.
        /// </summary>
        public static Rect Generate(Camera camera)
        {
            Rect rect = new Rect();

            // actual worldspace magic
            Vector2 bottomLeft =
                camera.ScreenToWorldPoint(Vector3.zero);

            // The view is assumed unrotated and centered on the camera. Twice the center-to-corner
            // vector gives the full size. For example, camera (5,3) and corner (1,0) give size
            // (8,6).
            Vector2 size =
                (camera.transform.position.ToVector2() - bottomLeft) * 2;

            rect.size = size;
            rect.center = camera.transform.position;

            return rect;
        }
    }

    /// <summary>
    /// Sequenced plan to follow up with the camera, use it as
    /// seen in the CameraControl examples.
    /// </summary>
    public abstract class PlannedMove : Utils.SequenceItem
    {
        protected float m_duration;
        protected Vector2 m_destination;
        protected Vector2 m_startPosition;

        protected bool m_started;
        protected float m_startDuration;

        public PlannedMove(Vector2 destination, float duration)
            : base(false)
        {
            m_destination = destination;
            m_duration = duration;

            m_started = false;
        }

        public override bool IsDone()
        {
            // A move is never done before Start, even with zero duration, so the sequencer always
            // gets one update to start it.
            return m_started && m_duration <= 0;
        }

        public bool HasStarted()
        {
            return m_started;
        }

        public virtual void Start(Vector2 startPosition)
        {
            m_startPosition = startPosition;
            // The full duration is kept so progress can be computed as a fraction.
            m_startDuration = m_duration;

            m_started = true;
        }

        public virtual void UpdateMove(float deltaTime)
        {
            m_duration -= deltaTime; 
        }

        public abstract Vector2 GetCurrentPosition();
    }

    /// <summary>
    /// Simple planned move that pauses the camera when called.
    /// </summary>
    public class PausePlannedMove : PlannedMove
    {
        public PausePlannedMove(float duration)
            : base(Vector2.zero, duration) { }

        public override Vector2 GetCurrentPosition()
        {
            return m_startPosition;
        }
    }

    /// <summary> 
    /// Planned move to move the camera from the point of clal to a destination in X time.
    /// (if destination is (10, 10) current position then the camera will be at (10, 10)
    /// in X time)
    /// </summary>
    public class DestinationPlannedMove : PlannedMove
    {
        private Mathfx.EaseType m_easeType;

        public DestinationPlannedMove(Vector2 destination, float duration,
            Mathfx.EaseType easeType = Mathfx.EaseType.LERP)
            : base(destination, duration)
        {
            m_easeType = easeType;
        }

        public override Vector2 GetCurrentPosition()
        {
            // Progress runs from 0 to 1. For example, duration 2 with 0.5 left gives 0.75. In the
            // last frame m_duration can drop below zero, giving slightly over 1.
            float percent = (m_startDuration - m_duration) / m_startDuration;
            Vector2 totalDistance = m_destination - m_startPosition;
            Vector2 current = Utils.Utils.EaseVector2(m_easeType, Vector2.zero, totalDistance, percent);

            return m_startPosition + current;
        }
    }

    /// <summary>
    /// Planned move to move the camera from the point of call for a period of time from the offset.
    /// 
    /// (if offset is (10, 10) at (0,0) then the farthest the camera will be from (0,0) will be maximum 10 
    /// in each axis).
    /// </summary>
    public class OffsetPlannedMove : PlannedMove
    {
        private Mathfx.EaseType m_easeType;

        public OffsetPlannedMove(Vector2 offset, float duration, 
            Mathfx.EaseType easeType = Mathfx.EaseType.LERP)
            : base(offset, duration)
        {
            m_easeType = easeType;
        }

        public override void Start(Vector2 startPosition)
        {
            base.Start(startPosition);
            // The offset becomes an absolute destination only at Start, when the start position is
            // known. For example, offset (10,10) from (2,0) targets (12,10). Start must run only
            // once, or the offset is added twice.
            m_destination += m_startPosition;
        }

        public override Vector2 GetCurrentPosition()
        {
            float percent = (m_startDuration - m_duration) / m_startDuration;
            Vector2 totalDistance = m_destination - m_startPosition;
            Vector2 current = Utils.Utils.EaseVector2(m_easeType, Vector2.zero, totalDistance, percent);

            return m_startPosition + current;
        }
    }

    /// <summary>
    /// Planned move sequencer, is a part of camera control.
    /// </summary>
    internal class PlannedMoveSequencer : Utils.Sequencer<PlannedMove>
    {
        private CameraModifiers m_cameraModifiers;

        public PlannedMoveSequencer(CameraModifiers cameraModifiers, Transform cameraContainer)
        {
            m_cameraModifiers = cameraModifiers;
        }

        /// <summary>
        /// Update each sequence iten and move the camera base position
        /// to the current item's position.
        /// </summary>
        public override void Update()
        {
            base.Update();
            PlannedMove item = GetCurrentItem();
            if (item != null)
            {
                if (!item.HasStarted())
                {
                    // Moves start lazily from the base position at the time they reach the front,
                    // not when they were queued.
                    item.Start(m_cameraModifiers.basePosition.ToVector2());
                }
                item.UpdateMove(Time.deltaTime);
                // Only x and y come from the move, and the base z is kept.
                m_cameraModifiers.basePosition = (Vector3)item.GetCurrentPosition() + new Vector3(0, 0, m_cameraModifiers.basePosition.z);
            }
        }
    }

    /// <summary>
    /// Base Shake class.
    /// </summary>   
    public abstract class Shake : Utils.SequenceItem
    {
        public Shake(float duration, bool parallel)
            : base(parallel)
        {
            m_duration = duration;
        }

        public ShakeState state
        {
            get
            {
                return m_state;
            }
        }

        public override bool IsDone()
        {
            // Shakes have no started flag and are done as soon as their duration is used up.
            return m_duration <= 0;
        }

        protected float m_duration;
        protected ShakeState m_state = new ShakeState();

        /// <summary>
        /// State change from each shake.
        /// </summary>
        public class ShakeState
        {
            public Vector2 positionOffset = new Vector2();
            public float angleOffset;
            public float fovOffset;

            /// <summary>
            /// Sum value for multiple shakes.
            /// </summary>
            public static ShakeState operator +(ShakeState state1, ShakeState state2)
            {
                // A new state is returned and both operands are left unchanged.
                ShakeState result = new ShakeState();
                result.positionOffset = state1.positionOffset + state2.positionOffset;
                result.angleOffset = state1.angleOffset + state2.angleOffset;
                result.fovOffset = state1.fovOffset + state2.fovOffset;

                return result;
            }
        }

        public abstract void UpdateShake(float deltaTime);
    }

    /// <summary>
    /// Simple shake that pauses camera for a duration.
    /// </summary>
    public class PauseShake : Shake
    {
        public PauseShake(float duration)
            : base(duration, false)
        {
            m_duration = duration;
        }

        public override void UpdateShake(float deltaTime)
        {
            m_duration -= deltaTime;
        }
    }

    /// <summary>
    /// A very simple shake that shakes randomly on the camera.
    /// </summary>
    public class SimpleShake : Shake
    {
        private float m_power;
        private float m_powerOffset;

        private bool m_decreasingPower;

        public SimpleShake(float power, float duration, bool decreasingPower, bool parallel = false)
            : base(duration, parallel)
        {
            m_power = power;
            m_decreasingPower = decreasingPower;
            // The power falls linearly to zero over the duration. For example, power 1 over 0.5 s
            // drops 2 per second.
            m_powerOffset = power / duration;
        }

        public override void UpdateShake(float deltaTime)
        {
            m_duration -= deltaTime;
            if (m_decreasingPower)
            {
                m_power -= m_powerOffset * deltaTime;
            }

            // A random offset within a circle of radius power, picked anew each update.
            state.positionOffset = Random.insideUnitCircle * m_power; 
        }
    }

    /// <summary>
    /// Rotates the camera randomly with power during a duration.
    /// </summary>
    public class RotationShake : Shake
    {
        private float m_power;
        private float m_powerOffset;

        private bool m_decreasingPower;

        public RotationShake(float power, float duration, bool decreasingPower, bool parallel = false)
            : base(duration, parallel)
        {
            m_power = power;
            m_decreasingPower = decreasingPower;
            m_powerOffset = power / duration;
        }

        public override void UpdateShake(float deltaTime)
        {
            m_duration -= deltaTime;
            if (m_decreasingPower)
            {
                m_power -= m_powerOffset * deltaTime;
            }

            // A random angle within plus or minus half the power, picked anew each update.
            state.angleOffset = Random.Range(-m_power / 2, m_power / 2);
        }
    }

    /// <summary>
    /// Shakes the screen by scaling it (as well by changing the fov of the screen) as if it 
    /// had a bounce movement.
    /// </summary>
    public class ScaleBounceShake : Shake
    {
        private float m_power;
        private float m_baseDuration;

        public ScaleBounceShake(float power, float duration, bool parallel = false)
            : base(duration, parallel)
        {
            m_power = power;
            m_baseDuration = duration;
        }

        public override void UpdateShake(float deltaTime)
        {
            m_duration -= deltaTime;
            // Elapsed fraction of the duration, 0 to 1, fed to the bounce curve and scaled by
            // power.
            state.fovOffset = Mathfx.Bounce((m_baseDuration - m_duration) / m_baseDuration) * m_power;
        }
    }

    /// <summary>
    /// Camera shaking configuration holder.
    /// </summary>
    [System.Serializable]
    public class ShakingConfig
    {
        public bool powerBasedOnFov;

        public MinMax fovMinMax = new MinMax(0, 5);
    }
}
