/*
 * Animates rewards flying across the screen to their HUD targets. Coins fly as pooled particle
 * systems with a rising "+N" label; boosters, stars, unlimited lives and extra moves fly as pooled
 * images. Reward lists arrive through the QueueRewardsList overloads, wait in one of two queues
 * and play one list at a time: each SendRewards call ends by handing the matching Continue method
 * to After with _queueInterval, and that method dequeues and sends the next list. Every flight
 * also starts the target's jump tween partway through. A one-shot scene-load hook can fly a single
 * star after one particular scene change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilities;
using DG.Tweening;
using Lootbox;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RewardDisplayer : UIBaseWindow
{
    /// <summary>
    /// Pairs a booster with its target and an optional start point; a null start leaves the icon's
    /// position unchanged.
    /// </summary>
    public class BoosterStartAndTarget
    {
        public BoosterType boosterType;
        public Transform start;
        public Transform target;

        public BoosterStartAndTarget(BoosterType boosterType, Transform target, Transform start = null)
        {
            this.boosterType = boosterType;
            this.start = start;
            this.target = target;
        }
    }

    [SerializeField]
    private Image _imageTemplate;

    [SerializeField]
    private ParticleSystem _coinsTemplate;

    [SerializeField]
    private TMP_Text _textTemplate;
    /// <summary>
    /// Fraction of a fly tween's duration at which the target jump starts; 0.7 with a 1 s flight
    /// jumps the target at 0.7 s.
    /// </summary>
    [SerializeField] [Range(0, 1)] private float _targetJumpTimePos = 0.7f;

    [SerializeField] private TweenSet _imagesFlySet; 
    [SerializeField] private TweenSet _coinsFlySet; 
    [SerializeField] private TweenSet _targetJumpSet; 
    /// <summary>
    /// Per-index curve offset and delay for SendMultipleBoosters: under the defaults the third
    /// booster (index 2) starts 0.4 s late with a curve offset of 0.2.
    /// </summary>
    [SerializeField] private float _imagesFlyCurveOffset = 0.1f; 
    [SerializeField] private float _imagesFlyInterval = 0.2f; 
    /// <summary>
    /// Pause after a list is sent before the next queued list is taken.
    /// </summary>
    [SerializeField] private float _queueInterval = 0.4f; 
    [SerializeField] private TweenSet _coinsTextAppearSet; 

    [Header("Testing"), SerializeField] private bool _testMode;
    [SerializeField] private Transform _testTarget;

    private MonoPool<Image> _imagesPool;
    private MonoPool<TMP_Text> _textsPool;
    private MonoPool<ParticleSystem> _coinsPool;
    private bool _showHorseshoeOnGardenLevelStart;

    private Queue<List<Products.Product>> _productsQueue = new Queue<List<Products.Product>>();
    private Queue<List<MailRewardBase>> _rewardsQueue = new Queue<List<MailRewardBase>>();

	/// <summary>
	/// Subscribes DisplayHorseshoeOnGardenStart only on a false-to-true change and unsubscribes
	/// only on a true-to-false change, so repeated sets never add the handler twice.
	/// </summary>
	public bool showHorseshoeOnGardenLevelStart
	{
		set
		{
			if (value && !_showHorseshoeOnGardenLevelStart)
			{
				_showHorseshoeOnGardenLevelStart = value;
				SceneLoader.OnSceneWasLoaded += DisplayHorseshoeOnGardenStart;
			}
			if (!value && _showHorseshoeOnGardenLevelStart)
			{
				_showHorseshoeOnGardenLevelStart = value;
				SceneLoader.OnSceneWasLoaded -= DisplayHorseshoeOnGardenStart;
			}
		}
	}

	/// <summary>
	/// Escape is blocked before the base window is created, and then the three pools are built from
	/// the serialized templates. SetAsLastSibling moves the window to the end of its parent's
	/// children, so it draws above its siblings.
	/// </summary>
	protected override void CreateWindow()
    {
        PreventWindowEscape(true);
        base.CreateWindow();

        _imagesPool = new MonoPool<Image>(_imageTemplate, 5);
        _coinsPool = new MonoPool<ParticleSystem>(_coinsTemplate, 5);
        _textsPool = new MonoPool<TMP_Text>(_textTemplate, 5);

        TestSpawnBoosters();

        transform.SetAsLastSibling();
    }

    [ContextMenu("TestSpawnBoosters")]
    private void TestSpawnBoosters()
    {
        // Starts the endless test loop only when test mode is on and a test target is set.
        if (_testMode && _testTarget != null)
            StartCoroutine(TestRoutine());
    }

    /// <summary>
    /// Entries that are not Products.Product become null after the cast, and SendRewards skips
    /// null items.
    /// </summary>
    public void QueueRewardsList(List<Products.BaseProduct> rewards)
    {
        var currentProducts = rewards.Select(product => product as Products.Product).ToList();
        _productsQueue.Enqueue(currentProducts);

        // Only the list that makes the queue non-empty starts processing; later lists wait for the
        // chain that SendRewards continues after each send.
        if (_productsQueue.Count == 1)
            this.AfterUpdate(ContinueProductsQueue);
    }

    public void SendRewards(List<Products.Product> rewards)
    {
        var window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        
        var boosterRewards = new List<BoosterType>();
		for (var i = 0; i < rewards.Count; i++)
        {
            var reward = rewards[i];
            if (reward == null)
                continue;

            // A currency source and a booster source exclude each other, but the infinity-lives
            // check below runs on its own. Boosters are gathered and sent together toward the play
            // button with staggered starts.
            if (reward.Source is Products.CurrencyPSource)
            {
                var source = (Products.CurrencyPSource)reward.Source;
                SendCurrency(source.CurrencyType, window.GetCurrencyFlyTarget(source.CurrencyType), reward.Count);
            }
            else if (reward.Source is Products.BoosterSource)
            {
                var source = (Products.BoosterSource)reward.Source;
                boosterRewards.Add(source.BoosterType);
            }
            
            if (reward.Source is Products.InfinityLivesSource)
            {
                var source = (Products.InfinityLivesSource)reward.Source;
                SendInfinityLives(window.heartsInfinitySign.transform);
            }
        }
        
        if(boosterRewards.Count > 0)
            SendMultipleBoosters(boosterRewards, window.playButtonTransform);

        // Continues the queue after _queueInterval whether or not anything was sent.
        this.After(_queueInterval, ContinueProductsQueue);
    }

    /// <summary>
    /// Converts coins, booster and unlimited-lives rewards into their mail forms; any other reward
    /// type is dropped before queueing.
    /// </summary>
    public void QueueRewardsList(List<BaseReward> rewards)
    {
        List<MailRewardBase> baseRewards = new List<MailRewardBase>();

        foreach (var reward in rewards)
        {
            if (reward is CoinsReward)
            {
                var coinsReward = new CoinsMailReward();
                coinsReward.FromBaseReward(reward as CoinsReward);
                baseRewards.Add(coinsReward);
            }
            else if ( reward is BoosterReward)
            {
                var boosterReward = new BoosterMailReward();
                boosterReward.FromBaseReward(reward as BoosterReward);
                baseRewards.Add(boosterReward);
            }
            else if (reward is UnlimitedLivesReward)
            {
                var infinityLifesReward = new InfinityLivesMailReward();
                infinityLifesReward.FromBaseReward(reward as UnlimitedLivesReward);
                baseRewards.Add(infinityLifesReward);
            }
        }

        QueueRewardsList(baseRewards);
    }

    public void QueueRewardsList(List<MailRewardBase> rewards)
    {
        _rewardsQueue.Enqueue(rewards);

        // Uses the same start rule as the product queue: only the first list in an empty queue
        // triggers ContinueRewardsQueue.
        if (_rewardsQueue.Count == 1)
            this.AfterUpdate(ContinueRewardsQueue);
    }

    public void SendRewards(List<MailRewardBase> rewards)
    {
        var window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

        // Rewards play by kind in a fixed order: coins, then other currencies, then all boosters
        // as one staggered group, then one lives icon per unlimited-lives reward.
        var coinRewards = rewards.Where(r => r is CoinsMailReward).Cast<CoinsMailReward>();

        foreach (var coinRward in coinRewards)
        {
            SendCurrency(SoftCurrencyType.Coins, window.GetCurrencyFlyTarget(SoftCurrencyType.Coins), coinRward.Coins);
        }

        var currencyRewards = rewards.Where(r => r is CurrencyMailReward).Cast<CurrencyMailReward>();

        foreach (var currencyRward in currencyRewards)
        {
            SendCurrency(currencyRward.Type, window.GetCurrencyFlyTarget(currencyRward.Type), currencyRward.Amount);
        }

        var boosterRewards = rewards.Where(r => r is BoosterMailReward).Cast<BoosterMailReward>().ToList();

        if(boosterRewards.Count > 0)
            SendMultipleBoosters(boosterRewards.Select(reward => reward.Type).ToList(), window.playButtonTransform);

        var infinityLifesRewards = rewards.Where(r => r is InfinityLivesMailReward).Cast<InfinityLivesMailReward>();

        foreach (var rward in infinityLifesRewards)
        {
            SendInfinityLives(window.heartsInfinitySign.transform);
        }

        this.After(_queueInterval, ContinueRewardsQueue);
    }

    /// <summary>
    /// Without OnComplete, each booster flies at once through SendBooster. With OnComplete, the
    /// icons are spawned here and their tweens are joined into one sequence, so OnComplete runs
    /// once, after every joined flight has ended.
    /// </summary>
    public void SendMultipleBoosters(List<BoosterStartAndTarget> boostersStartAndTarget, Action OnComplete = null)
    {
        var isNeedCallback = OnComplete != null;
        var sequence = DOTween.Sequence();

        boostersStartAndTarget.ForEach(booster =>
        {
            if (!isNeedCallback)
                SendBooster(booster.boosterType, booster.target, 0f, booster.start);

            else
            {
                var img = _imagesPool.Spawn();
                img.sprite = GameIconsSettings.Asset.BoosterIcons[booster.boosterType];

                if (booster.start != null) img.transform.position = booster.start.position;
                var tween = _imagesFlySet.Apply(img.transform, new TweenSet.Args {TargetPos = booster.target.position, Graphic = img});

                JumpTargetAfterTween(booster.target, tween);

                tween.OnComplete(() => _imagesPool.Release(img));
                sequence.Join(tween);
            }
        });

        if (isNeedCallback)
        {
            sequence.OnComplete(() => OnComplete());
            sequence.Play();
        }
    }


    /// <summary>
    /// Booster i starts after _imagesFlyInterval * i seconds with curve offset
    /// _imagesFlyCurveOffset * i. closureInd copies i so that each delayed call keeps its own
    /// index.
    /// </summary>
    public void SendMultipleBoosters(List<BoosterType> boosters, Transform target)
    {
        for (int i = 0; i < boosters.Count; i++)
        {
            int closureInd = i;
            this.After(_imagesFlyInterval * i, () => 
                SendBooster(boosters[closureInd], target, _imagesFlyCurveOffset * closureInd));
        }
    }

    

    /// <summary>
    /// The icon goes back to the pool when its flight completes, and the target jump is timed from
    /// the same tween.
    /// </summary>
    public void SendBooster(BoosterType booster, Transform target, float flyCurveOffset = 0, Transform from = null)
    {
        var img = _imagesPool.Spawn();
        if (from != null)
            img.transform.position = from.position;
        img.sprite = GameIconsSettings.Asset.BoosterIcons[booster];

        var tween = _imagesFlySet.Apply(img.transform, new TweenSet.Args
        {
            TargetPos = target.position,
            Graphic = img,
            InnerKeysOffsetForMove = flyCurveOffset
        });
        JumpTargetAfterTween(target, tween);
        tween.OnComplete(() => _imagesPool.Release(img));
    }

    public void SendCurrency(SoftCurrencyType type, Transform target, int amount, Transform from = null, Action OnComplete = null)
    {
        // A zero or negative amount shows nothing. Stars go to SendHorseshoes, which takes neither
        // from nor OnComplete. Any other currency type matches no case and shows nothing.
        if (amount <= 0)
            return;
        
        switch (type)
        {
            case SoftCurrencyType.Coins:
                SendCoins(target, amount, from, OnComplete);
                break;
            case SoftCurrencyType.Stars:
                SendHorseshoes(target, amount);
                break;
        }
    }

    /// <summary>
    /// Unlike the pooled flights, the given image is destroyed when its flight ends, after
    /// OnComplete runs.
    /// </summary>
    public void SendImage(Image image, Transform target, Transform from = null, Action OnComplete = null)
    {
        if (from != null)
            image.transform.position = from.position;

        var tween = _imagesFlySet.Apply(image.transform, new TweenSet.Args
        {
            TargetPos = target.position,
            Graphic = image
        });
        JumpTargetAfterTween(target, tween);
        tween.OnComplete(() =>
        {
            if (OnComplete != null) 
                OnComplete.Invoke();
            
            if (image.gameObject != null)
                Destroy(image.gameObject);
        });
    }

    private void ContinueProductsQueue()
    {
        // An empty queue ends the chain; the next QueueRewardsList call restarts it.
        if (!_productsQueue.Any())
            return;

        var rewards = _productsQueue.Dequeue();

        if (rewards != null)
            SendRewards(rewards);
    }

    private void ContinueRewardsQueue()
    {
        if (!_rewardsQueue.Any())
            return;

        var rewards = _rewardsQueue.Dequeue();

        if (rewards != null)
            SendRewards(rewards);
    }

    /// <summary>
    /// With a 1 s coin tween, the "+N" label appears at 0.5 s and the target jumps at 0.7 s. On
    /// completion the coin shrinks to zero over 0.3 s, so it is released and OnComplete runs at 1.3
    /// s.
    /// </summary>
    private void SendCoins(Transform target, int amount, Transform from = null, Action OnComplete = null)
    {
        var coin = _coinsPool.Spawn();
        if (from != null)
            coin.transform.position = from.position;
        var tween = _coinsFlySet.Apply(coin.transform, new TweenSet.Args {TargetPos = target.position});
        JumpTargetAfterTween(target, tween);

        this.After(tween.Duration() * 0.5f, () => AppearCountText(coin.transform, target, amount));
        tween.OnComplete(() =>
        {
            var t = 0.3f;
            coin.transform.DOScale(Vector3.zero, t);
            this.After(t, () =>
            {
                _coinsPool.Release(coin);

                if (OnComplete != null) 
                    OnComplete();
            });
        });
    }

    private void SendInfinityLives(Transform target, Transform from = null, Action OnComplete = null)
    {
        var img = _imagesPool.Spawn();
        if (from != null)
            img.transform.position = from.position;
        img.sprite = GameIconsSettings.Asset.UlimitedLifes;

        var tween = _imagesFlySet.Apply(img.transform, new TweenSet.Args { TargetPos = target.position, Graphic = img });
        JumpTargetAfterTween(target, tween);

        tween.OnComplete(() =>
        {
            if (OnComplete != null)
                OnComplete.Invoke();
            _imagesPool.Release(img);
        });
    }

    /// <summary>
    /// A null target falls back to the game window's infinity sign.
    /// </summary>
    public void SendInfinityLivesToHUD(Transform from = null, Transform target = null, Action OnComplete = null)
    {
        var t = target ?? UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").heartsInfinitySign.transform;
        SendInfinityLives(t, from, OnComplete);
    }

    /// <summary>
    /// Amount is not shown; one star icon flies regardless of the count.
    /// </summary>
    private void SendHorseshoes(Transform target, int amount)
    {
        var img = _imagesPool.Spawn();
        img.sprite = GameIconsSettings.Asset.CurrencyIcons[SoftCurrencyType.Stars];

        var tween = _imagesFlySet.Apply(img.transform, new TweenSet.Args { TargetPos = target.position, Graphic = img });
        JumpTargetAfterTween(target, tween);

        tween.OnComplete(() => _imagesPool.Release(img));
    }

    private void AppearCountText(Transform coin, Transform target, int count)
    {
        var text = _textsPool.Spawn();
        text.text = $"+{count}";
        text.transform.position = coin.position;
        // The label starts at the coin's position mid-flight and is released when its own tween
        // ends.
        var tween = _coinsTextAppearSet.Apply(text.transform, new TweenSet.Args {Graphic = text, TargetPos = target.position});
        tween.OnComplete(() => _textsPool.Release(text));
    }

    private void JumpTargetAfterTween(Transform target, Tween tween)
    {
        this.After(tween.Duration() * _targetJumpTimePos, () => _targetJumpSet.Apply(target));
    }

    public void SendPlusThreeMoves(Transform target, int count, Action onComplete = null)
    {
        var img = _imagesPool.Spawn();
        img.sprite = GameIconsSettings.Asset.PlusMoves;
        // The image and the label both start at local zero under their parent. The label's flight
        // is delayed by a tenth of the image's duration, and onComplete is tied to the image, not
        // the label.
        img.transform.localPosition = Vector3.zero;
        var imgTween = _imagesFlySet.Apply(img.transform, new TweenSet.Args { TargetPos = target.position, Graphic = img });
        JumpTargetAfterTween(target, imgTween);
        imgTween.OnComplete(() => 
                            {
                                _imagesPool.Release(img);
                                if (onComplete != null)
                                    onComplete();
                            });

        var text = _textsPool.Spawn();
        text.text = $"+{count}";
        text.transform.localPosition = Vector3.zero;
        var textTween = _imagesFlySet.Apply(text.transform, new TweenSet.Args { Graphic = text, TargetPos = target.position });
        textTween.SetDelay(imgTween.Duration() * 0.1f);
        textTween.OnComplete(() => _textsPool.Release(text));
    }

    private IEnumerator TestRoutine()
    {
        while (true)
        {
            SendMultipleBoosters(GetTestBoosters(), _testTarget);
            // Repeats until the coroutine is stopped, waiting one fly duration plus 0.5 s between
            // waves.
            yield return new WaitForSeconds(_imagesFlySet.Duration + 0.5f);
        }
    }

    private static List<BoosterType> GetTestBoosters()
    {
        var all = new List<BoosterType>
        {
            BoosterType.Bomb_line,
            BoosterType.Bomb_Cross,
            BoosterType.Tornado
        };

        // Integer Random.Range excludes its upper bound, so 1 to 3 boosters are picked. Removing
        // each pick keeps the result free of duplicates.
        var count = UnityEngine.Random.Range(1, 4);
        var result = new List<BoosterType>();
        for (var i = 0; i < count; i++)
        {
            var booster = all.GetRandom();
            all.Remove(booster);
            result.Add(booster);
        }

        return result;
    }
    
    private void DisplayHorseshoeOnGardenStart(string lastScene, string currScene)
    {
        // The hook is one-shot: it clears the flag and unsubscribes on the first scene load. It
        // flies a star only when that load goes from ToyToyScene to Level_scene.
        _showHorseshoeOnGardenLevelStart = false;
        SceneLoader.OnSceneWasLoaded -= DisplayHorseshoeOnGardenStart;

        if ("Level_scene".Equals(currScene) && "ToyToyScene".Equals(lastScene))
        {
            StartCoroutine(DisplayHorseshoeOnGardenStartCoroutine());
        }
    }

    private IEnumerator DisplayHorseshoeOnGardenStartCoroutine()
    {
        // Waits one second after the scene load before flying a single star to the stars counter.
        yield return new WaitForSeconds(1f);
        SendCurrency(SoftCurrencyType.Stars, UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").GetCurrencyFlyTarget(SoftCurrencyType.Stars), 1);
    }
}
