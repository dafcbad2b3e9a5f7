/*
 * Draws a full-screen white overlay in OnGUI whose alpha follows a countdown timer. FadeIn fades
 * from opaque to clear; when it ends, input is re-enabled, the state returns to None and the
 * callback runs. FadeOut fades from clear to opaque; when it ends, only the callback runs, so the
 * overlay stays opaque and input stays off. The timer advances in OnGUI, and because OnGUI can run
 * more than once per frame, each call subtracts Time.deltaTime.
 */
using System;
using UnityEngine;

public class CameraFade : MonoSingleton<CameraFade>
{
    public const float fadeInDelay = 1.8f;
    public const float fadeOutDelay = 0.5f;
    private float fadeTimer = 0.0f;
    private float fadeTimerMax = 0.0f;
    enum FadeState
    {
        None = 0,
        In = 1,
        Out = 2,
    }
    /// <summary>
    /// The object starts in the In state with a zero timer, so the countdown never runs. IsFade
    /// stays true until FadeIn, FadeOut or DirectGo is called.
    /// </summary>
    private FadeState fadeState = CameraFade.FadeState.In;


    public Texture whiteTexture;

    // 디버깅용 프레임 표시
    public bool drawFps = false;

    private bool isEnableInput = true;

    /// <summary>
    /// FadeIn and FadeOut assign this with =, so each call replaces any earlier handler; null means
    /// no callback.
    /// </summary>
    public event Action delegateFunc;

    // Use this for initialization
    void Start ()
    {
        if (!whiteTexture)
        {
            whiteTexture = Resources.Load<Texture>("images/White");
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
    }


    public bool IsFade()
    {
        return fadeState != FadeState.None;
    }


    /// <summary>
    /// Alpha is timer/max, so FadeIn(2) starts fully white and reaches alpha 0.75 after 0.5
    /// seconds.
    /// </summary>
    public void FadeIn(float time, Action func = null)
    {
        EnableInput(false);
        fadeState = CameraFade.FadeState.In;
        fadeTimer = time;
        fadeTimerMax = time;

        delegateFunc = func;
    }

    public void FadeOut(float time, Action func)
    {
        EnableInput(false);
        fadeState = CameraFade.FadeState.Out;
        fadeTimer = time;
        fadeTimerMax = time;

        delegateFunc = func;
    }

    public void DirectGo(Action func)
    {
        fadeState = CameraFade.FadeState.None;
        // Clears any fade and calls func at once without touching input; func must not be null, or
        // the call throws.
        func();
    }

    void OnGUI()
    {
        if(fadeState != FadeState.None)
        {
            Color drawColor;

            if (fadeState == CameraFade.FadeState.In)
            {
                drawColor.a = fadeTimer / fadeTimerMax ;
            }
            else
            {
                drawColor.a = 1.0f - fadeTimer / fadeTimerMax ;
            }

            // 화이트 텍스쳐 출력.
            GUI.color = new Color(255, 255, 255, drawColor.a);
            // Lower GUI depth draws on top, so the overlay covers other OnGUI output.
            GUI.depth = -1000;

            // 화면 꽉차게...
            if (whiteTexture)
            {
                // The rectangle starts at -50 and is widened by 50, so it still reaches the right
                // and bottom edges.
                GUI.DrawTexture(new Rect(-50, -50, Screen.width + 50, Screen.height + 50), whiteTexture);
            }
            
        }

        // 타임 갱신
        if (fadeTimer > 0.0f)
        {
            fadeTimer -= Time.deltaTime;
            // The timer is clamped to zero, so the completion branch runs only once per fade.
            if(fadeTimer <= 0.0f)
            {
                fadeTimer = 0.0f;
                if (fadeState == CameraFade.FadeState.In)
                {
                    EnableInput(true);
                    fadeState = CameraFade.FadeState.None;
                    if(delegateFunc != null)
                    {
                        delegateFunc();
                    }
                   
                }
                else if(fadeState == CameraFade.FadeState.Out)
                {
                    // After FadeOut, the state stays Out with a zero timer, so OnGUI keeps drawing
                    // at alpha 1 and input stays disabled.
                    if(delegateFunc != null)
                    {
                        delegateFunc();
                    }
                }


                
            }
        }
    }

    public bool IsEnableInput()
    {
        return isEnableInput;
    }


    public void EnableInput(bool isEnable)
    {
        isEnableInput = isEnable;

        // Both branches set the same four input flags; the Pro-license branch walks NGUI's
        // UICamera.list, and the other branch searches the scene for UICamera objects.
        if(Application.HasProLicense())
        {
            for (int i = 0; i < UICamera.list.size; ++i)
            {
                UICamera cam = UICamera.list.buffer[i];
                cam.useMouse = isEnable;
                cam.useTouch = isEnable;
                cam.useKeyboard = isEnable;
                cam.useController = isEnable;
            }
        }
        else
        {
            UICamera[] cams = FindObjectsOfType(typeof(UICamera)) as UICamera[];
            foreach (UICamera cam in cams)
            {
                cam.useMouse = isEnable;
                cam.useTouch = isEnable;
                cam.useKeyboard = isEnable;
                cam.useController = isEnable;
            }
        }

        
    }
}
