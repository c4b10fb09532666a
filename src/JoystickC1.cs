/*
 * Turns a GUITexture into an on-screen touch stick. A finger that touches the texture drags it,
 * the drag is clamped to a circle of the given radius around the rest position, and position
 * reports each axis as a fraction of that radius. All instances share a static list, so a finger
 * claimed by one stick is released by the others through LatchedFinger. ManagerPlacement sets the
 * size, rest position and radius, and has to run before Update relies on them.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(GUITexture))]
public class JoystickC1 : MonoBehaviour
{
    [System.NonSerialized]
    private static float tapTimeDelta = 0.3f;

    private GUITexture gui;
    private Vector2 defaultPos;
    private Vector2 posPixelInset;
    private Vector2 distance;
    /// <summary>
    /// Half the texture size, used so the texture centres on the finger.
    /// </summary>
    private Vector2 centerTextureOffset;

    public Vector2 deadZone = Vector2.zero;
    public float radius = 30;

    public Vector2 position;
    public int tapCount;

    private int lastFingerId = -1; // Finger last used for this joystick
    private float tapTimeWindow;

    [System.NonSerialized]
    private static bool enumeratedJoysticks;
    [System.NonSerialized]
    private static JoystickC1[] joysticks;

    public virtual void Awake ()
    {
        gui = (GUITexture) GetComponent(typeof(GUITexture));
    }

    public virtual void Start ()
    {
    }

    public virtual void ManagerPlacement (float size, float x, float y, float r)
    {
        // The size is applied first, because the centre offset is read back from the resized
        // inset.
        Rect inset = gui.pixelInset;
        inset.width = size;
        inset.height = size;
        gui.pixelInset = inset;

        centerTextureOffset.x = gui.pixelInset.width * 0.5f;
        centerTextureOffset.y = gui.pixelInset.height * 0.5f;

        inset = gui.pixelInset;
        inset.x = x;
        inset.y = y;
        gui.pixelInset = inset;
        
        // The rest position is taken from the inset just written, and Reset returns the stick to
        // it.
        defaultPos.x = gui.pixelInset.x;
        defaultPos.y = gui.pixelInset.y;

        radius = r;
    }

    public virtual void Update ()
    {
        if(!enumeratedJoysticks)
        {
            joysticks = (JoystickC1[])FindObjectsOfType(typeof(JoystickC1));
            enumeratedJoysticks = true;
        }

        int count = Input.touchCount;
        
        // Once the tap window runs out, the tap count drops to 0.
        if(tapTimeWindow > 0)
            tapTimeWindow -= Time.deltaTime;
        else
            tapCount = 0;

        // With no touches at all, the stick returns to rest.
        if(count == 0)
            Reset();
        else
        {
            for(int i = 0; i < count; i++)
            {
                Touch touch = Input.GetTouch(i);
                // For example, with a size of 100 the offset is 50, so a touch at (200,150) places
                // the inset at (150,100).
                Vector2 guiTouchPos = touch.position - centerTextureOffset;

                if(gui.HitTest(touch.position))
                {
                    // Only a finger this stick is not already tracking starts a new latch and tap
                    // count.
                    if(lastFingerId == -1 || lastFingerId != touch.fingerId)
                    {
                        lastFingerId = touch.fingerId;

                        if(tapTimeWindow > 0)
                        {
                            tapCount++;
                        }
                        else
                        {
                            tapCount = 1;
                            tapTimeWindow = tapTimeDelta;
                        }

                        // tell other joysticks we've latched this finger
                        foreach(JoystickC1 j in joysticks)
                        {
                            if(j != this)
                                j.LatchedFinger(touch.fingerId);
                        }
                    }
                }

                // A latched finger keeps driving the stick even after it slides off the texture.
                if(lastFingerId == touch.fingerId)
                {
                    // Override the tap count with what the device reports if it is greater
                    if(touch.tapCount > tapCount)
                    {
                        tapCount = touch.tapCount;
                    }

                    Rect inset = gui.pixelInset;
                    inset.x = guiTouchPos.x;
                    inset.y = guiTouchPos.y;
                    gui.pixelInset = inset;
                    posPixelInset.x = gui.pixelInset.x;
                    posPixelInset.y = gui.pixelInset.y;
                    distance = posPixelInset - defaultPos;

                    // For example, with the rest position at (0,0), radius 30 and a drag of
                    // (40,30), the length is 50. The drag is scaled to (24,18), and position
                    // becomes (0.8,0.6).
                    if(distance.sqrMagnitude > Mathf.Pow(radius,2))
                    {
                        posPixelInset = defaultPos + distance.normalized * radius;
                        inset = gui.pixelInset;
                        inset.x = posPixelInset.x;
                        inset.y = posPixelInset.y;
                        gui.pixelInset = inset;
                    }

                    // Lifting or cancelling the finger snaps the stick back and frees it for any
                    // finger.
                    if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                        Reset();
                }
            }
        }

        // After clamping, each axis is in -1 to 1. radius must be nonzero. An axis inside the dead
        // zone reads 0.
        position.x = (gui.pixelInset.x - defaultPos.x) / radius;
        position.y = (gui.pixelInset.y - defaultPos.y) / radius;
        if(Mathf.Abs(position.x) < deadZone.x)
            position.x = 0;
        if(Mathf.Abs(position.y) < deadZone.y)
            position.y = 0;
    }

    public virtual void LatchedFinger(int fingerId)
    {
        // Another joystick has latched this finger: release it
        if(lastFingerId == fingerId)
            Reset();
    }

    public virtual void Reset()
    {
        // Clearing the finger id lets the next touch on the texture latch again.
        lastFingerId = -1;
        Rect inset = gui.pixelInset;
        inset.x = defaultPos.x;
        inset.y = defaultPos.y;
        gui.pixelInset = inset;
    }

    public virtual void Disable()
    {
        gameObject.active = false;
        // Deactivating the object leaves it in the shared list, so the flag forces every stick to
        // re-enumerate on its next Update.
        enumeratedJoysticks = false;
    }
}
