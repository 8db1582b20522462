/*
 * Turns a rectangle into a mouse-sensitive area that plays particle systems and drives Animators
 * on other objects. Start sizes the BoxCollider2D from RectPos and caches the first Animator and
 * ParticleSystem under each listed object. Update builds a flat-colour sprite for the area once,
 * and lets Tab show or hide those sprites on every instance in the scene. Mouse events set the
 * cursor. In hover mode, triggerName is held as a bool while the pointer is over the area;
 * otherwise it is fired as a trigger on a left click.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(BoxCollider2D))]
[ExecuteInEditMode]
public class CustomOnClickEvent : MonoBehaviour
{
    [SerializeField] public string triggerName = "OnClick";
    [SerializeField] private GameObject[] goPS = new GameObject[1];
    [SerializeField] private GameObject[] goAnim = new GameObject[1];


    public bool onHoover;
    public Color DefineColor = new Color(1, 1, 1, 0.5f);
    public Rect RectPos = new Rect(0, 0, 200, 200);
    private Animator[] anim;

    private float delay;
    private float delayMax = 0.05f;

    public Vector2 hotSpot = Vector2.zero;
    private bool isEnable;
    private bool isSetTexture;
    private ParticleSystem[] ps;
    public Texture2D cursorTexture;
    public CursorMode cursorMode;


    private void Awake()
    {
        // The caches match the serialized arrays in length and index; a null entry in goAnim or
        // goPS leaves a null slot, which every loop below skips.
        anim = new Animator[goAnim.Length];
        ps = new ParticleSystem[goPS.Length];
    }

    // Use this for initialization
    private void Start()
    {
        // Sprite.Create below uses its default of 100 pixels per unit, so a 200 by 200 pixel
        // RectPos gives a 2 by 2 unit collider that matches the drawn area.
        GetComponent<BoxCollider2D>().size = new Vector2(RectPos.width / 100, RectPos.height / 100);
        for (var x = 0; x < goAnim.Length; x++)
        {
            if (goAnim[x] != null)
            {
                anim[x] = goAnim[x].GetComponentInChildren<Animator>();
            }
        }

        for (var x = 0; x < goPS.Length; x++)
        {
            if (goPS[x] != null)
            {
                ps[x] = goPS[x].GetComponentInChildren<ParticleSystem>();
            }
        }
    }

    private void Update()
    {
        // A right mouse press reloads the active scene by its name.
        if (Input.GetMouseButtonDown(1))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }


        // Pure white counts as unset and is swapped for a random colour with alpha 0.5. The
        // default (1, 1, 1, 0.5) differs from white in alpha, so it is kept.
        if (DefineColor == Color.white)
        {
            DefineColor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 0.5f);
        }

        // The texture is attempted only once per component, and it is skipped when the renderer's
        // tint already equals DefineColor.
        if (!isSetTexture)
        {
            isSetTexture = true;
            if (GetComponent<SpriteRenderer>().color != DefineColor)
            {
                var texture = new Texture2D((int) RectPos.width, (int) RectPos.height);
                // One entry per texel: a 200 by 200 RectPos fills 40,000 entries, all with
                // DefineColor.
                var pixels = new Color[(int) RectPos.width * (int) RectPos.height];

                if (DefineColor == Color.white)
                {
                    DefineColor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 0.5f);
                }

                for (var x = 0; x < (int) RectPos.width * (int) RectPos.height; ++x)
                {
                    pixels[x] = DefineColor;
                }

                texture.SetPixels(0, 0, (int) RectPos.width, (int) RectPos.height, pixels);
                texture.Apply();
                // RectPos is also the sprite's source rectangle, so it has to lie inside the
                // texture; with the default x and y of 0 it covers it exactly.
                GetComponent<SpriteRenderer>().sprite =
                    Sprite.Create(texture, RectPos, new Vector2(0.5f, 0.5f));
                // The area starts hidden and is drawn above lower-ordered sprites in its sorting
                // layer until Tab reveals it.
                GetComponent<SpriteRenderer>().enabled = false;
                GetComponent<SpriteRenderer>().sortingOrder = 30000;
            }
        }

        // Each instance handles the same Tab release itself and sets every instance's renderer
        // from its own isEnable flag. The 0.05 s delay that follows keeps a toggle from repeating
        // at once.
        if (Input.GetKeyUp(KeyCode.Tab) && delay <= 0f)
        {
            var objs = FindObjectsOfType<CustomOnClickEvent>();

            if (isEnable)
            {
                for (var x = 0; x < objs.Length; x++)
                {
                    objs[x].GetComponent<SpriteRenderer>().enabled = false;
                }
            }
            else
            {
                for (var x = 0; x < objs.Length; x++)
                {
                    objs[x].GetComponent<SpriteRenderer>().enabled = true;
                }
            }

            isEnable = !isEnable;
            delay = delayMax;
        }

        // Counts down by frame time until it reaches zero, which re-arms the Tab check.
        if (delay > 0f)
        {
            delay -= Time.deltaTime;
        }
    }

    /// <summary>
    /// In hover mode OnHoverProcedure runs on every frame the pointer stays over the collider; in
    /// click mode effects start only on the frame the left button goes down.
    /// </summary>
    private void OnMouseOver()
    {
        Cursor.SetCursor(cursorTexture, hotSpot, cursorMode);
        if (onHoover)
        {
            OnHoverProcedure();
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                OnClickProcedure();
            }
        }
    }

    /// <summary>
    /// Only hover mode stops the particles and clears the bool here; click mode fired one-shot
    /// triggers, which need no reset.
    /// </summary>
    private void OnMouseExit()
    {
        Cursor.SetCursor(null, Vector2.zero, cursorMode);
        if (onHoover)
        {
            for (var x = 0; x < ps.Length; x++)
            {
                if (ps[x] != null)
                {
                    ps[x].Stop();
                }
            }

            for (var x = 0; x < anim.Length; x++)
            {
                if (anim[x] != null)
                {
                    anim[x].SetBool(triggerName, false);
                }
            }
        }
    }

    /// <summary>
    /// Here triggerName is a bool parameter, which OnMouseExit sets back to false.
    /// </summary>
    private void OnHoverProcedure()
    {
        for (var x = 0; x < ps.Length; x++)
        {
            if (ps[x] != null)
            {
                ps[x].Play();
            }
        }

        for (var x = 0; x < anim.Length; x++)
        {
            if (anim[x] != null)
            {
                anim[x].SetBool(triggerName, true);
            }
        }
    }

    /// <summary>
    /// Here triggerName is a trigger parameter, so Animators need the name declared as a trigger
    /// for click mode but as a bool for hover mode.
    /// </summary>
    private void OnClickProcedure()
    {
        for (var x = 0; x < ps.Length; x++)
        {
            if (ps[x] != null)
            {
                ps[x].Play();
            }
        }

        for (var x = 0; x < anim.Length; x++)
        {
            if (anim[x] != null)
            {
                anim[x].SetTrigger(triggerName);
            }
        }
    }
}
