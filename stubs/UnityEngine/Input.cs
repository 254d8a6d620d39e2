// Stand-in for the Unity engine (UnityEngine): Input as on an Android touch screen (one finger that is also mouse
// button 0) plus keys, Touch, KeyCode, and the OnMouseDown/Drag/Up/UpAsButton messages to the collider under the pointer.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// This Touch carries only fingerId and position, and fingerId is never set, so it stays 0.
    /// Unity's Touch also reports phase, deltaPosition and tapCount.
    /// </summary>
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        internal static bool Down, WasDown, WantDown;
        internal static Vector2 Position, WantPosition;
        internal static HashSet<KeyCode> Keys = new HashSet<KeyCode>(), LastKeys = new HashSet<KeyCode>(), WantKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return new Vector3(Position.x, Position.y, 0f); } }
        /// <summary>
        /// Only button 0 can be held in this stub, so buttons 1 and 2 always read false.
        /// </summary>
        public static bool GetMouseButton(int Button) { return Button == 0 && Down; }
        public static bool GetMouseButtonDown(int Button) { return Button == 0 && Down && !WasDown; }
        public static bool GetMouseButtonUp(int Button) { return Button == 0 && !Down && WasDown; }

        static bool Held(KeyCode Key, HashSet<KeyCode> Set, bool Mouse) { return Key == KeyCode.Mouse0 ? Mouse : Set.Contains(Key); }
        public static bool GetKey(KeyCode Key) { return Held(Key, Keys, Down); }
        public static bool GetKeyDown(KeyCode Key) { return GetKey(Key) && !Held(Key, LastKeys, WasDown); }
        public static bool GetKeyUp(KeyCode Key) { return !GetKey(Key) && Held(Key, LastKeys, WasDown); }

        // The finger counts while down and on the frame it lifts.
        public static int touchCount { get { return Down || WasDown ? 1 : 0; } }
        public static Touch GetTouch(int Index)
        {
            if (Index < 0 || Index >= touchCount) throw new System.ArgumentException("Index out of bounds.");
            Touch T = new Touch();
            T.position = Position;
            return T;
        }
        public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new Touch[] { GetTouch(0) }; } }
    }

    public static partial class UnityHost
    {
        static GameObject Pressed;

        public static void SetPointer(Vector2 ScreenPosition, bool Down)
        {
            Input.WantPosition = ScreenPosition;
            Input.WantDown = Down;
        }

        public static void SetKey(KeyCode Key, bool Down)
        {
            if (Down) Input.WantKeys.Add(Key); else Input.WantKeys.Remove(Key);
        }

        static partial void InputFrame()
        {
            Input.WasDown = Input.Down;
            Input.Down = Input.WantDown;
            Input.Position = Input.WantPosition;
            Input.LastKeys = Input.Keys;
            Input.Keys = new HashSet<KeyCode>(Input.WantKeys);
        }

        static partial void ResetInput()
        {
            Input.Down = Input.WasDown = Input.WantDown = false;
            Input.Position = Input.WantPosition = Vector2.zero;
            Input.Keys.Clear();
            Input.LastKeys.Clear();
            Input.WantKeys.Clear();
            Pressed = null;
        }

        // As Unity's SendMouseEvents: the target is the hit rigidbody's object, else the collider's.
        static GameObject UnderPointer(Camera Cam)
        {
            List<RaycastHit> Hits = Physics.Cast(Cam.ScreenPointToRay(Input.mousePosition), Camera.Far - Camera.Near, true);
            return Hits.Count == 0 ? null : Hits[0].transform.gameObject;
        }

        /// <summary>
        /// Only OnMouseDown, OnMouseDrag, OnMouseUp and OnMouseUpAsButton are sent, through
        /// Camera.main alone. Unity also sends OnMouseEnter, OnMouseOver and OnMouseExit and checks
        /// every camera.
        /// </summary>
        static partial void MouseEvents()
        {
            Camera Cam = Camera.main;
            if (Cam == null) return;
            const SendMessageOptions Quiet = SendMessageOptions.DontRequireReceiver;
            if (Input.GetMouseButtonDown(0))
            {
                Pressed = UnderPointer(Cam);
                if (Pressed != null) Pressed.SendMessage("OnMouseDown", Quiet);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                GameObject Was = Pressed;
                Pressed = null;
                if (Was == null) return;
                if (UnderPointer(Cam) == Was) Was.SendMessage("OnMouseUpAsButton", Quiet);
                Was.SendMessage("OnMouseUp", Quiet);
            }
            else if (Input.GetMouseButton(0) && Pressed != null) Pressed.SendMessage("OnMouseDrag", Quiet);
        }
    }
}
