/*
 * Shows a tutorial description with an animated device illustration, a blinking tilde and a
 * delayed "tap to continue" hint. Show picks a frame sequence by the step's enum value, resets the
 * timers and draws the first frame at once. Update works on real time since startup, so it keeps
 * running when the game's time scale changes. It advances frames when frameDuration elapses and
 * blends rotation toward the next frame every tick. It also toggles the tilde and starts the hint
 * 3 s after Show. UpdateImage and UpdateImageInterpolation share frameOffset, currentFrame and
 * frameDuration, where frameOffset always indexes the next frame to draw.
 */
using UnityEngine;

public class TutorialReaperGUI : MonoBehaviorSingletonGUI3D<TutorialReaperGUI>
{
    /// <summary>
    /// Hold time in seconds used by ImageFrame constructors that take no explicit time.
    /// </summary>
    private const float TIME_BETWEEN_FRAMES = 0.75f;
    /// <summary>
    /// Tilde toggles per second; 5 gives one toggle every 0.2 s.
    /// </summary>
    private const int TILDE_BLINK_RATE = 5;
    /// <summary>
    /// Seconds after Show before the tap-to-continue hint is started.
    /// </summary>
    private const float TAP_TO_CONTINUE_SHOW_TIME = 3f;

    public GUI3DText descriptionText;
    public GUI3DTransition transition;
    public Transform tildeImage;
    public Transform ipadIdleImage;
    public Transform ipadTapImage;
    public Transform grimmyImage;
    public Transform adrenalineBarImage;
    public GUI3DTransition tapToContinueTransition;

    private float lastTildeTime;
    private float showTime;
    // Frames
    private int frameOffset;
    private float frameTime;
    /// <summary>
    /// Sequence chosen by Show; null until the first Show, which keeps Update from animating.
    /// </summary>
    private ImageFrame[] frames;
    /// <summary>
    /// Frame last drawn by UpdateImage; the interpolation blends from its rotation.
    /// </summary>
    private ImageFrame currentFrame;
    /// <summary>
    /// Set by UpdateImage to the next frame's time, floored at 0.01 s.
    /// </summary>
    private float frameDuration;
    /// <summary>
    /// Show indexes this table with (int)image, so entry order must follow the TutorialStepImage
    /// values. A scaleX of -1 mirrors the picture horizontally, and the last number, where given,
    /// is a frame time in seconds.
    /// </summary>
    private ImageFrame[][] framesTutorialStepImage = new ImageFrame[][] {
        new ImageFrame[0],  // None

        new ImageFrame[] { // Idle Shake
            new ImageFrame(ImageId.Idle, -20),
            new ImageFrame(ImageId.Idle, 0),
            new ImageFrame(ImageId.Idle, 20),
            new ImageFrame(ImageId.Idle, 0),
        },
        new ImageFrame[] { // Idle/Tap
            new ImageFrame(ImageId.Idle, 0, -1, 1),
            new ImageFrame(ImageId.Tap, 0, -1, 1),
        },
        new ImageFrame[] { // Tap
            new ImageFrame(ImageId.Idle, 0),
            new ImageFrame(ImageId.Tap, 0),
        },
        new ImageFrame[] { // Shake Finger
            new ImageFrame(ImageId.Idle, 0, -1, 1, 0.35f),
            new ImageFrame(ImageId.Idle, 0, -1, 1, 0.35f),
            new ImageFrame(ImageId.Tap, -5, -1, 1, 0.175f),
            new ImageFrame(ImageId.Idle, -20, -1, 1, 0.525f),
            new ImageFrame(ImageId.Idle, -10, -1, 1, 0.35f),
        },
        new ImageFrame[] { // Repeat tap
            new ImageFrame(ImageId.Idle, 0),
            new ImageFrame(ImageId.Tap, 0),
            new ImageFrame(ImageId.Tap, 0),
        },

        // Game
        new ImageFrame[] { 
            new ImageFrame(ImageId.AdrenalineBar, 273.5f),
        },
    };

    //
    // PUBLIC
    //
    public void Show(string description, TutorialStepImage image)
    {
        frameTime = Time.realtimeSinceStartup;
        frameOffset = 0;
        // The chosen sequence is shared with the array in the table, so frames are read from it,
        // never edited.
        frames = framesTutorialStepImage[(int)image];
        descriptionText.Text = description;
        transition.StartIntroTransition();
        tapToContinueTransition.Reset();
        showTime = Time.realtimeSinceStartup;
        // Draws frame 0 immediately and loads frame 1's time as the first hold.
        UpdateImage();
    }
    public void Update()
    {
        if (frames != null)
        {
            // The next frame is due once the hold measured from frameTime has passed.
            if (Time.realtimeSinceStartup > frameTime + frameDuration)
            {
                UpdateImage();
                // The clock restarts after drawing, and the interpolation fraction is measured
                // from this moment.
                frameTime = Time.realtimeSinceStartup;
            }

            UpdateImageInterpolation();
        }

        UpdateTilde();

        // Once 3 s have passed since Show, the hint intro is requested on every later frame until
        // Show resets showTime.
        if (Time.realtimeSinceStartup > showTime + TAP_TO_CONTINUE_SHOW_TIME)
        {
            tapToContinueTransition.StartIntroTransition();
        }
    }
    //
    // PRIVATE
    //
    private struct ImageFrame
    {
        public ImageId id;
        public float rotation;
        public float scaleX;
        public float scaleY;
        public float time;
        /// <summary>
        /// Full form used where a frame needs its own hold time.
        /// </summary>
        public ImageFrame(ImageId id, float rotation, float scaleX, float scaleY, float time)
        {
            this.id = id;
            this.rotation = rotation;
            this.scaleX = scaleX;
            this.scaleY = scaleY;
            this.time = time;
        }
        public ImageFrame(ImageId id, float rotation, float scaleX, float scaleY)
        {
            this.id = id;
            this.rotation = rotation;
            this.scaleX = scaleX;
            this.scaleY = scaleY;
            this.time = TIME_BETWEEN_FRAMES;
        }
        /// <summary>
        /// Short form: unit scale and the default hold time.
        /// </summary>
        public ImageFrame(ImageId id, float rotation)
        {
            this.id = id;
            this.rotation = rotation;
            this.scaleX = 1;
            this.scaleY = 1;
            this.time = TIME_BETWEEN_FRAMES;
        }
    }
    private enum ImageId
    {
        Idle,
        Tap,
        AdrenalineBar,
    }
    private void UpdateTilde()
    {
        // With TILDE_BLINK_RATE 5 the threshold is 0.2 s, so the tilde flips visibility about five
        // times a second.
        if (Time.realtimeSinceStartup > lastTildeTime + 1f / (float)TILDE_BLINK_RATE)
        {
            lastTildeTime = Time.realtimeSinceStartup;
            if (tildeImage.gameObject.activeSelf) tildeImage.gameObject.SetActive(false);
            else tildeImage.gameObject.SetActive(true);
        }
    }
    private void UpdateImage()
    {
        // An empty sequence hides every device image and shows grimmyImage instead. It returns
        // before touching frameOffset or frameDuration, and the interpolation also skips empty
        // sequences.
        if (frames.Length == 0)
        {
            ipadIdleImage.gameObject.SetActive(false);
            ipadTapImage.gameObject.SetActive(false);
            adrenalineBarImage.gameObject.SetActive(false);
            grimmyImage.gameObject.SetActive(true);
            return;
        }
        grimmyImage.gameObject.SetActive(false);
        // Kept for UpdateImageInterpolation, which blends from this frame's rotation.
        currentFrame = frames[frameOffset];
        Transform t = null;
        switch (currentFrame.id)
        {
            case ImageId.Idle: 
                adrenalineBarImage.gameObject.SetActive(false);
                ipadTapImage.gameObject.SetActive(false);
                ipadIdleImage.gameObject.SetActive(true);
                t = ipadIdleImage;
                break;
            case ImageId.Tap: 
                adrenalineBarImage.gameObject.SetActive(false);
                ipadTapImage.gameObject.SetActive(true);
                ipadIdleImage.gameObject.SetActive(false);
                t = ipadTapImage;
                break;
            case ImageId.AdrenalineBar: 
                adrenalineBarImage.gameObject.SetActive(true);
                ipadTapImage.gameObject.SetActive(false);
                ipadIdleImage.gameObject.SetActive(false);
                t = adrenalineBarImage;
                break;
        }
        // Rotation is in degrees about Z; the interpolation overrides it for the device images on
        // the following ticks.
        t.localRotation = Quaternion.Euler(0, 0, currentFrame.rotation);
        t.localScale = new Vector3(currentFrame.scaleX, currentFrame.scaleY, 1);

        // Wraps around, e.g. with 2 frames, offset 1 becomes 0, so sequences loop.
        frameOffset = (frameOffset + 1) % frames.Length;
        // The hold comes from the next frame, so each frame's time sets how long its predecessor
        // stays up. In "Shake Finger", drawing index 1 loads index 2's 0.175 s.
        frameDuration = frames[frameOffset].time;
        // Floor keeps the interpolation divisor above zero and the switch rate bounded.
        if (frameDuration < 0.01f) frameDuration = 0.01f;
    }
    private void UpdateImageInterpolation()
    {
        if (frames.Length == 0) return;
        // Runs from 0 at the last switch toward 1 at the next; Mathf.Lerp clamps values outside
        // [0,1].
        float fraction = (Time.realtimeSinceStartup - frameTime) / frameDuration;
        ImageFrame nextFrame = frames[frameOffset];
        // Example: in "Idle Shake", from -20 toward 0 at fraction 0.5 gives -10 degrees.
        float rot = Mathf.Lerp(currentFrame.rotation, nextFrame.rotation, fraction);

        Quaternion quad = Quaternion.Euler(0, 0, rot);
        // Only the two device images are rotated here, so the adrenaline bar keeps the fixed 273.5
        // degrees set in UpdateImage.
        ipadIdleImage.localRotation = quad;
        ipadTapImage.localRotation = quad;
    }
    public void Hide()
    {
        // Only plays the outro; Update keeps animating and toggling the tilde.
        transition.StartOutroTransition();
    }
}
