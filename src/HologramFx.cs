/*
 * Gives a renderer a flickering hologram look. Start swaps the material to Custom/hologramShader,
 * keeps the main texture, and binds the shared static textures and the tint colour. After that,
 * every frame feeds the shader an alpha, a brightness and a fresh random value. Alpha and
 * brightness each run their own two-stage cycle on a pair of GjTimer objects: a random wait counts
 * down, then a random-length flicker runs, re-rolling the value every frame. When the flicker
 * ends, the value returns to its default and a new wait is drawn. All timings are in milliseconds,
 * so Time.deltaTime is multiplied by 1000.
 */
using UnityEngine;

public class HologramFx : MonoBehaviour
{    
    /// <summary>
    /// These are the resting values between flickers; during a flicker, alpha is re-rolled in
    /// 0.2–1.0 and brightness in 1.0–2.0.
    /// </summary>
    [SerializeField] private float defaultAlpha = 0.45f;
    [SerializeField] private float defaultBrightness = 1.1f; 

    [SerializeField] private Color HologramColor = new Color(1,1,1,1);
    

    /// <summary>
    /// Bounds for the random wait before the next flicker, in milliseconds; Random.Range on floats
    /// can return anything from min to max.
    /// </summary>
    [SerializeField] private float minAlphaFlickerDelayMs = 500;
    [SerializeField] private float maxAlphaFlickerDelayMs = 1500;

    [SerializeField] private float minBrightnessFlickerDelayMs = 400;
    [SerializeField] private float maxBrightnessFlickerDelayMs = 500;

    /// <summary>
    /// Bounds for how long one flicker lasts, in milliseconds.
    /// </summary>
    [SerializeField] private float minAlphaFlickerDurationMs = 20;
    [SerializeField] private float maxAlphaFlickerDurationMs = 150;

    [SerializeField] 
    private float minBrightNessFlickerDurationMs = 120;
    [SerializeField] 
    private float maxBrightnessFlickerDurationMs = 250;
  
    private float alpha;    
    private float brightness;

    /// <summary>
    /// Each channel pairs a wait timer (_start) with a flicker timer, and at most one of the pair
    /// counts at a time. The flicker timer is only Set when the wait expires, and the wait is only
    /// re-Set when the flicker ends.
    /// </summary>
    private GjTimer m_alphaTimer_start = new GjTimer();
    private GjTimer m_alphaTimer = new GjTimer();

    private GjTimer m_brightnessTimer_start = new GjTimer();
    private GjTimer m_brightnessTimer = new GjTimer();


    private static Texture2D m_displacementMap; // Displacement isn't used atm.
    private static Texture2D m_scanlineMask;

    //To load the shader we just need the shadername just that obvious
    private Shader m_hologramShader;

    public HologramFx()
    {
    }

    /// <summary>
    /// Static, so the first instance to run Start loads it and every later instance reuses the same
    /// texture.
    /// </summary>
    static Texture2D m_noiseMap = null;

    void Start()
    {                           
        if (m_noiseMap == null)
        {            
            m_noiseMap = Resources.Load("Textures/Noise") as Texture2D;
        }

        if (m_scanlineMask == null)
        {            
            m_scanlineMask = Resources.Load("Textures/Noise") as Texture2D;
        }      
     
        m_hologramShader = Shader.Find("Custom/hologramShader");
        if (m_hologramShader != null)
        {
            //Save current main texture for later
            Texture mainTexture = this.GetComponent<Renderer>().material.GetTexture("_MainTex");
        
            //Now apply the shader to the game object and restore the main texture.
            this.GetComponent<Renderer>().material.shader = m_hologramShader;
            this.GetComponent<Renderer>().material.mainTexture = mainTexture;                
          
            this.GetComponent<Renderer>().material.SetTexture("_NoiseMap", m_noiseMap);
            this.GetComponent<Renderer>().material.SetTexture("_ScanlineMask", m_scanlineMask);
            this.GetComponent<Renderer>().material.SetColor("_LightColor", HologramColor);
        }
        else
        {
            GjDebug.LogError("Couldn't load Custom/hologramShader!");
        }

        // Starting at the defaults means the frames before the first flicker show the resting
        // look.
        alpha = defaultAlpha;
        brightness = defaultBrightness;

        SetAlphaFlickerDelay();
        SetBrightnessFlickerDelay();        
    }

    void SetAlphaFlickerDelay()
    {
        // Arms the wait and zeroes the flicker timer, so HasExpired is true for it and Update
        // stops re-rolling until the wait runs out; e.g. an 800 ms wait at 60 fps lasts about 48
        // frames.
        m_alphaTimer_start.Set(Random.Range(minAlphaFlickerDelayMs, maxAlphaFlickerDelayMs));
        m_alphaTimer.Reset();
    }

    void SetBrightnessFlickerDelay()
    {
        m_brightnessTimer_start.Set(Random.Range(minBrightnessFlickerDelayMs, maxBrightnessFlickerDelayMs));
        m_brightnessTimer.Reset();
    }

    void Update()
    {        
        // Tick returns true only on the frame the remaining time drops below zero, and it resets
        // the timer then, so the flicker duration is Set exactly once per wait.
        if (!m_alphaTimer_start.HasExpired())
        {
            if (m_alphaTimer_start.Tick(Time.deltaTime*1000))
            {                
                m_alphaTimer.Set(Random.Range(minAlphaFlickerDurationMs, maxAlphaFlickerDurationMs));
            }
        }

        if (!m_alphaTimer.HasExpired())
        {            
            // While the flicker timer still has time left, every frame picks a new random alpha,
            // which produces the flicker.
            if (!m_alphaTimer.Tick(Time.deltaTime*1000))
            {
                alpha = Random.Range(0.2f, 1.0f);
            }
            else
            {
                // When the flicker ends, the next wait is armed and alpha snaps back to its
                // resting value.
                SetAlphaFlickerDelay();
                alpha = defaultAlpha;
            }
        }

        if (!m_brightnessTimer_start.HasExpired())
        {
            if (m_brightnessTimer_start.Tick(Time.deltaTime * 1000))
            {
                m_brightnessTimer.Set(Random.Range(minBrightNessFlickerDurationMs, maxBrightnessFlickerDurationMs));
            }
        }

        if (!m_brightnessTimer.HasExpired())
        {
            if (!m_brightnessTimer.Tick(Time.deltaTime * 1000))
            {
                brightness = Random.Range(1.0f, 2.0f);
                
            }
            else
            {
                SetBrightnessFlickerDelay();
                brightness = defaultBrightness;
            }
        }        


        // The shader is reassigned every frame before the values are written; _RandomValue gets a
        // new value in 0–1 each frame.
        this.GetComponent<Renderer>().material.shader = m_hologramShader;
        this.GetComponent<Renderer>().material.SetFloat("_Alpha",      alpha); 
        this.GetComponent<Renderer>().material.SetFloat("_Brightness", brightness);
        this.GetComponent<Renderer>().material.SetFloat("_RandomValue", Random.Range(0.0f, 1.0f));
    }    
}
