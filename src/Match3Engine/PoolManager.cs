/*
 * Builds and holds object pools for the board's pieces and visual effects, with one pool per
 * prototype assigned in the Unity inspector. When the singleton initializes, Init makes sure a
 * parent transform exists. InitPools then wraps each prototype, or each entry of a prototype list,
 * in a UnityPool whose factory lambda instantiates a copy of that prototype. Precache then calls
 * Cache on a handful of pools with fixed counts. Pieces and effects with several variants get a
 * list of pools whose index matches the prototype list index, so callers pick a variant by index.
 * The pool properties stay null until InitPools has run, and the Acorn pool's prototype is chosen
 * from LevelLoadController at that moment.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Match3Engine
{
    /// <summary>
    /// Derives from MonoSingleton&lt;PoolManager&gt; and does its setup in the overridden Init hook
    /// rather than in a constructor; every pool built here shares the one container transform.
    /// </summary>
    public class PoolManager : MonoSingleton<PoolManager>
    {
        /// <summary>
        /// Every pool receives this transform when it is constructed. If it is left unassigned in
        /// the inspector, Init creates a child object for it before any pool is built.
        /// </summary>
        public Transform container; // pools' container

        #region Objects with prototypes

        /// <summary>
        /// Single prototypes are dereferenced only inside the factory lambdas built in InitPools,
        /// so an unassigned one goes unnoticed until that factory is invoked. Most list fields have
        /// their Count read in InitPools and so must not be null. Berry_Prototypes is the
        /// exception: InitPools reads its indexes 0 to 5 regardless of Count, so it needs at least
        /// six entries.
        /// </summary>
        [Header("Prototypes: ")]
        public List<SimpleChip> Berry_Prototypes;
        /// <summary>
        /// Each entry gets its own pool in Bomb_Pools at the same index. These are the only pools
        /// constructed with the extra true argument, and Precache caches 3 for every bomb variant.
        /// </summary>
        public List<BombBase> Bomb_Prototypes;
        /// <summary>
        /// Entry i feeds Toy_Pools[i], whose pool name is "Toy" followed by i.
        /// </summary>
        public List<Toy> Toys_Prototypes;
        /// <summary>
        /// Entry i feeds TimerBomb_Pools[i], named "TimerBomb" followed by i.
        /// </summary>
        public List<TimerBomb> TimerBomb_Prototypes;
        /// <summary>
        /// Entry i feeds Slice_Pools[i], named "Slice" followed by i.
        /// </summary>
        public List<Slice> Slice_Prototypes;
        /// <summary>
        /// Backs the single Rainbow_Pool, named Rainbow.
        /// </summary>
        public Rainbow Rainbow_Prototype;
        /// <summary>
        /// Entry i feeds SkyLanterns_Pools[i], named "SkyLanterns" followed by i.
        /// </summary>
        public List<SkyLanterns> SkyLanterns_Prototypes;
        /// <summary>
        /// Feeds Acorn_Pool in every case except the event level checked in InitPools, where
        /// Acorn_Prototype_reSkin is used instead.
        /// </summary>
        public Acorn Acorn_Prototype;
        public Cap Cap_Prototype;
        /// <summary>
        /// InitPools reads indexes 0 to 5 of this list regardless of its Count, so it must hold at
        /// least six entries; Lizard_Pools[i] instantiates entry i.
        /// </summary>
        public List<Lizard> Lizard_Prototypes;
        public Honey Honey_Prototype;
        public Firework Firework_Prototype;
        public CannonBomb CannonBomb_Prototype;

        /// <summary>
        /// The beehive and big toy prototypes each back one pool, except BigToyPart_Prototypes,
        /// which gets one pool per entry.
        /// </summary>
        public BeehivePart BeehivePart_Prototype;
        public BeehiveFull BeehiveFull_Prototype;
        /// <summary>
        /// Entry i feeds BigToyPart_Pools[i], named BigToy0Part, BigToy1Part and so on.
        /// </summary>
        public List<BigToyPart> BigToyPart_Prototypes;
        public BigToyFull BigToyFull_Prototype;

        /// <summary>
        /// An alternative Acorn prototype, read only when InitPools detects the event level key.
        /// Both prototypes feed the same Acorn_Pool, and the pool keeps the name Acorn either way.
        /// </summary>
        [Header("Prototypes is ReSkin: ")]
        public Acorn Acorn_Prototype_reSkin;

        #endregion

        #region Effects

        /// <summary>
        /// Effect prototypes follow the same rule as pieces: a list field yields one pool per entry
        /// at the same index, and a single field yields one pool. Precache asks for 15 per berry
        /// crush pool.
        /// </summary>
        [Header("Effects: ")]
        public List<ParticleEffectBase> BerryCrushEffect_Prototypes;
        public List<ParticleEffectBase> GrassCrushEffect_Prototypes;
        /// <summary>
        /// Precache indexes pools 0 to 3 of the matching list directly, so this list needs at least
        /// four entries. The first three pools get Cache(10) and the fourth gets Cache(2).
        /// </summary>
        public List<EffectBase> BombCrushEffect_Prototypes;
        /// <summary>
        /// Pools built from this list are named BombBlotR0, BombBlotR1 and so on.
        /// </summary>
        public List<ParticleEffectBase> BombBlotEffect_Prototypes;
        /// <summary>
        /// Precache asks this pool for 6.
        /// </summary>
        public ParticleEffectBase BombAppearEffect_Prototype;
        public ParticleEffectBase ComboAppearEffect_Prototype;
        public SimpleEffect TimerBombExplosion_Prototype;
        public SimpleEffect TimerBombMatching_Prototype;
        /// <summary>
        /// The cannon ball and cannon ball hit pools each get Cache(15) in Precache; the use effect
        /// gets none.
        /// </summary>
        public ParticleEffectBase CannonBombBall_Prototype;
        public ParticleEffectBase CannonBombBallHit_Prototype;
        public ParticleEffectBase CannonBombBallUse_Prototype;
        public ParticleEffectBase CiderSpawnEffect_Prototype;
        public ParticleEffectBase ScarecrowSpawnEffect_Prototype;
        public ParticleEffectBase TornadoSpawnEffect_Prototype;
        /// <summary>
        /// Feeds CollapseIntoBoosterEffect_Pool, whose name differs from this field's.
        /// </summary>
        public ParticleEffectBase CollapseIntoBooster_Prototype;
        public ParticleEffectBase RainbowCrushEffect_Prototype;
        public ParticleEffectBase RainbowMixCrushEffect_Prototype;
        public ParticleEffectBase RainbowChipsDefeatEffect_Prototype;
        /// <summary>
        /// Typed as SmoothLightning, so RainbowLightning_Pool hands out that type rather than an
        /// effect base type.
        /// </summary>
        public SmoothLightning RainbowLightning_Prototype;
        public ParticleEffectBase LockCrushEffect_Prototype;
        public ParticleEffectBase BlisterCrushEffect_Prototype;
        public ParticleEffectBase IceCrushEffect_Prototype; 
        public ParticleEffectBase BlockCrushEffect_Prototype; 
        public ParticleEffectBase EggChickenCrushEffect_Prototype; 
        /// <summary>
        /// Each entry gets an unnamed pool in the StoneCrushEffect_Pool list, at the same index.
        /// </summary>
        public List<ParticleEffectBase> StoneCrushEffect_Prototypes; 
        public ParticleEffectBase HoneyCrushEffect_Prototype; 
        public ParticleEffectBase BottleCrushEffect_Prototype; 
        public ParticleEffectBase SoilCrushEffect_Prototype;
        public ParticleEffectBase ColorBoxCrushEffect_Prototype;
        public ParticleEffectBase GoodsKitBaseEffect_Prototype;
        public ParticleEffectBase GoodsKitCoverEffect_Prototype;
        public ParticleEffectBase GoodsKitGoodCrushEffect_Prototype;
        public ParticleEffectBase FireworkCrushEffect_Prototype;
        /// <summary>
        /// Typed EffectBase, unlike the particle effects around it, so FireworkDebrisEffect_Pool is
        /// an EffectBase pool.
        /// </summary>
        public EffectBase FireworkDebrisEffect_Prototype;
        public ParticleEffectBase TournamentScoreEffect_Prototype;
        /// <summary>
        /// Precache asks this pool for 15.
        /// </summary>
        public ParticleEffectBase TournamentScorePanelEffect_Prototype;
        /// <summary>
        /// Each entry gets an unnamed pool in the LassoBoosterEffect_Pool list, at the same index.
        /// </summary>
        public List<EffectBase> LassoBoosterEffect_Prototypes;
        public EffectBase MowingMachineBoosterEffect_Prototype;
        public EffectBase BullBoosterEffect_Prototype;
        public EffectBase MoleBoosterEffect_Prototype;
        public EffectBase MillBoosterEffect_Prototype;
        /// <summary>
        /// From here to the end of the region, every prototype's pool is named after the field
        /// without its _Prototype suffix, for example FinGoalChip.
        /// </summary>
        public ParticleEffectBase FinGoalChip_Prototype;
        public ParticleEffectBase FlyGoalChip_Prototype;
        public ParticleEffectBase FlyCoin_Prototype;
        /// <summary>
        /// Precache asks this pool for 10.
        /// </summary>
        public ParticleEffectBase FlyEnergy_Prototype;
        public ParticleEffectBase FlyParticle_Prototype;
        public ParticleEffectBase FlyCollapseToBooster_Prototype;
        public EffectBase FlyLadybug_Prototype;
        public EffectBase FlyBee_Prototype;
        public ParticleEffectBase BombCollect_Prototype;
        public ParticleEffectBase GroundCoin_Prototype;

        #endregion // Effects

        #region Pools

        // PROPERTIES

        // Chip Berry
        public List<UnityPool<SimpleChip>> Berry_Pools { get; protected set; }

        // Bomb
        public List<UnityPool<BombBase>> Bomb_Pools { get; protected set; }

        // Rainbow
        public UnityPool<Rainbow> Rainbow_Pool    { get; protected set; }

        // SkyLanterns
        public List<UnityPool<SkyLanterns>> SkyLanterns_Pools    { get; protected set; }

        // Toy
        public List<UnityPool<Toy>> Toy_Pools { get; protected set; }

        //Acorn
        public UnityPool<Acorn> Acorn_Pool { get; protected set; }

        //CannonBomb
        public UnityPool<CannonBomb> CannonBomb_Pool { get; protected set; }

        // TimerBomb
        public List<UnityPool<TimerBomb>> TimerBomb_Pools { get; protected set; }

        // Cap
        public UnityPool<Cap> Cap_Pool { get; protected set; }

        // Lizard
        public List<UnityPool<Lizard>> Lizard_Pools { get; protected set; }

        // Honey
        public UnityPool<Honey> Honey_Pool { get; protected set; }

        // Firework
        public UnityPool<Firework> Firework_Pool { get; protected set; }

        // BeehivePart
        public UnityPool<BeehivePart> BeehivePart_Pool { get; protected set; }

        // BeehiveFull
        public UnityPool<BeehiveFull> BeehiveFull_Pool { get; protected set; }

        // BigToyPart
        public List<UnityPool<BigToyPart>> BigToyPart_Pools { get; protected set; }

        // BigToyFull
        public UnityPool<BigToyFull> BigToyFull_Pool { get; protected set; }

        // Slice
        public List<UnityPool<Slice>> Slice_Pools { get; protected set; }

        // *Effects*
        public List<UnityPool<ParticleEffectBase>> BerryCrushEffect_Pools        { get; protected set; }
        /// <summary>
        /// Each pool property can be read publicly but set only by this class or a subclass.
        /// InitPools assigns them during Init, and before that they are null.
        /// </summary>
        public List<UnityPool<ParticleEffectBase>> GrassCrushEffect_Pools        { get; protected set; }
        /// <summary>
        /// Element type EffectBase matches BombCrushEffect_Prototypes. Precache reads indexes 0 to
        /// 3 of this list.
        /// </summary>
        public List<UnityPool<EffectBase>>         BombCrushEffect_Pools         { get; protected set; }
        public List<UnityPool<ParticleEffectBase>> BombBlotEffect_Pools          { get; protected set; }
        public UnityPool<ParticleEffectBase>       BombAppearEffect_Pool         { get; protected set; }
        public UnityPool<ParticleEffectBase>       ComboAppearEffect_Pool        { get; protected set; }
        public UnityPool<SimpleEffect>             TimerBombExplosion_Pool       { get; protected set; }
        public UnityPool<SimpleEffect>             TimerBombMatching_Pool        { get; protected set; }
        public UnityPool<ParticleEffectBase>       CannonBombBall_Pool           { get; protected set; }
        public UnityPool<ParticleEffectBase>       CannonBombBallHit_Pool        { get; protected set; }
        public UnityPool<ParticleEffectBase>       CannonBombBallUse_Pool        { get; protected set; }
        public UnityPool<ParticleEffectBase>       CiderSpawnEffect_Pool         { get; protected set; }
        public UnityPool<ParticleEffectBase>       ScarecrowSpawnEffect_Pool     { get; protected set; }
        public UnityPool<ParticleEffectBase>       TornadoSpawnEffect_Pool       { get; protected set; }
        public UnityPool<ParticleEffectBase>       RainbowCrushEffect_Pool       { get; protected set; }
        public UnityPool<ParticleEffectBase>       RainbowMixCrushEffect_Pool    { get; protected set; }
        public UnityPool<ParticleEffectBase>       RainbowChipsDefeatEffect_Pool { get; protected set; }
        public UnityPool<SmoothLightning>          RainbowLightning_Pool         { get; protected set; }
        public UnityPool<ParticleEffectBase>       LockCrushEffect_Pool          { get; protected set; }
        public UnityPool<ParticleEffectBase>       BlisterCrushEffect_Pool       { get; protected set; }
        public UnityPool<ParticleEffectBase>       IceCrushEffect_Pool           { get; protected set; }
        public UnityPool<ParticleEffectBase>       BlockCrushEffect_Pool         { get; protected set; }
        public UnityPool<ParticleEffectBase>       EggChickenCrushEffect_Pool    { get; protected set; }
        /// <summary>
        /// Holds a list of pools despite its singular name: one unnamed pool per
        /// StoneCrushEffect_Prototypes entry.
        /// </summary>
        public List<UnityPool<ParticleEffectBase>> StoneCrushEffect_Pool         { get; protected set; }
        public UnityPool<ParticleEffectBase>       HoneyCrushEffect_Pool         { get; protected set; }
        public UnityPool<ParticleEffectBase>       BottleCrushEffect_Pool        { get; protected set; }
        public UnityPool<ParticleEffectBase>       SoilCrushEffect_Pool          { get; protected set; }
        public UnityPool<ParticleEffectBase>       ColorBoxCrushEffect_Pool      { get; protected set; }
        public UnityPool<ParticleEffectBase>       GoodsKitBaseEffect_Pool       { get; protected set; }
        public UnityPool<ParticleEffectBase>       GoodsKitCoverEffect_Pool      { get; protected set; }
        public UnityPool<ParticleEffectBase>       GoodsKitGoodCrushEffect_Pool  { get; protected set; }
        public UnityPool<ParticleEffectBase>       FireworkCrushEffect_Pool      { get; protected set; }
        /// <summary>
        /// Built from CollapseIntoBooster_Prototype.
        /// </summary>
        public UnityPool<ParticleEffectBase>       CollapseIntoBoosterEffect_Pool{ get; protected set; }
        public UnityPool<EffectBase>               FireworkDebrisEffect_Pool     { get; protected set; }
        /// <summary>
        /// Holds a list of pools: one unnamed pool per LassoBoosterEffect_Prototypes entry.
        /// </summary>
        public List<UnityPool<EffectBase>>         LassoBoosterEffect_Pool       { get; protected set; }
        public UnityPool<EffectBase>               MowingMachineBoosterEffect_Pool { get; protected set; }
        public UnityPool<EffectBase>               BullBoosterEffect_Pool        { get; protected set; }
        public UnityPool<EffectBase>               MoleBoosterEffect_Pool        { get; protected set; }
        public UnityPool<EffectBase>               MillBoosterEffect_Pool        { get; protected set; }
        public UnityPool<ParticleEffectBase>       TournamentScoreEffect_Pool    { get; protected set; }
        public UnityPool<ParticleEffectBase>       TournamentScorePanelEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase>       FinGoalChip_Pool              { get; protected set; }
        public UnityPool<ParticleEffectBase>       FlyGoalChip_Pool              { get; protected set; }
        public UnityPool<ParticleEffectBase>       FlyCoin_Pool                  { get; protected set; }
        public UnityPool<ParticleEffectBase>       FlyEnergy_Pool                { get; protected set; }
        public UnityPool<ParticleEffectBase>       FlyHoney_Pool                 { get; protected set; }
        public UnityPool<ParticleEffectBase>       FlyParticle_Pool              { get; protected set; }
        public UnityPool<ParticleEffectBase>       FlyCollapseToBooster_Pool     { get; protected set; }
        public UnityPool<EffectBase>               FlyLadybug_Pool               { get; protected set; }
        public UnityPool<EffectBase>               FlyBee_Pool                   { get; protected set; }
        public UnityPool<ParticleEffectBase>       BombCollect_Pool              { get; protected set; }
        public UnityPool<ParticleEffectBase>       GroundCoin_Pool              { get; protected set; }
        #endregion // Pools

        // METHODS

        protected override void Init()
        {
            base.Init();

            // A container assigned in the inspector is kept as it is; only a missing one is
            // replaced.
            if (container == null)
            {
                // The new object is named Pools, so the container can be recognised in the
                // hierarchy.
                var obj = new GameObject("Pools");
                container = obj.transform;
                // Passing false keeps the new transform's local values, so it sits exactly at the
                // manager's position with identity local rotation and scale instead of keeping its
                // world pose.
                container.SetParent(this.transform, false);
            }
            // InitPools must come after the container is set, because each pool receives the
            // container value when it is constructed. Precache must come after InitPools, because
            // it dereferences the pool properties and the list indexes that InitPools fills.
            InitPools();
            Precache();
        }

        // Initialize pools
        protected void InitPools()
        {
            // Chip Berry
            Berry_Pools = new List<UnityPool<SimpleChip>>();

            // Bomb
            Bomb_Pools = new List<UnityPool<BombBase>>();

            // Lizard
            Lizard_Pools = new List<UnityPool<Lizard>>();

            // Toy
            Toy_Pools = new List<UnityPool<Toy>>();

            // Slice
            Slice_Pools = new List<UnityPool<Slice>>();

            // BigToyPart
            BigToyPart_Pools = new List<UnityPool<BigToyPart>>();

            // SkyLanterns
            SkyLanterns_Pools = new List<UnityPool<SkyLanterns>>();

            // The berry and lizard loops use a fixed count of six rather than the list Count. Both
            // prototype lists therefore need indexes 0 to 5. A shorter list fails only when the
            // affected pool's factory is invoked, and extra entries get no pool.
            for (int i = 0; i < 6; i++)
            {
                // The lambda must capture a per-iteration copy. A C# for-loop variable is shared
                // across iterations, so capturing i itself would make every factory read its final
                // value, 6 here, and index out of range. The name string can use i directly
                // because it is evaluated immediately.
                int id = i;
                // Pool names become Berry0 to Berry5, and likewise Lizard0 to Lizard5 on the next
                // line.
                Berry_Pools.Add(new UnityPool<SimpleChip>(() => Instantiate(Berry_Prototypes[id]), container, "Berry" + i));
                Lizard_Pools.Add(new UnityPool<Lizard>(() => Instantiate(Lizard_Prototypes[id]), container, "Lizard" + i));
            }

            // Unlike the berry loop, this loop and the ones after it take their count from the
            // prototype list itself.
            for(int i = 0; i < Bomb_Prototypes.Count; i++)
            {
                int id = i;
                // Bomb pools are the only ones given a fourth argument, true. Their names use an
                // underscore: Bomb_0, Bomb_1 and so on.
                Bomb_Pools.Add(new UnityPool<BombBase>(() => Instantiate(Bomb_Prototypes[id]), container, "Bomb_" + i, true));
            }

            for (int i = 0; i < Toys_Prototypes.Count; i++)
            {
                int id = i;
                Toy_Pools.Add(new UnityPool<Toy>(() => Instantiate(Toys_Prototypes[id]), container, "Toy" + i));
            }

            // TimerBomb
            TimerBomb_Pools = new List<UnityPool<TimerBomb>>();
            // Same per-iteration capture as the berry loop; dropping the id copy would make every
            // factory index past the end.
            for (int i = 0; i < TimerBomb_Prototypes.Count; i++)
            {
                int id = i;
                TimerBomb_Pools.Add(new UnityPool<TimerBomb>(() => Instantiate(TimerBomb_Prototypes[id]), container, "TimerBomb" + i));
            }

            for (int i = 0; i < Slice_Prototypes.Count; i++)
            {
                int id = i;
                Slice_Pools.Add(new UnityPool<Slice>(() => Instantiate(Slice_Prototypes[id]), container, "Slice" + i));
            }

            for (int i = 0; i < SkyLanterns_Prototypes.Count; i++)
            {
                int id = i;
                SkyLanterns_Pools.Add(new UnityPool<SkyLanterns>(() => Instantiate(SkyLanterns_Prototypes[id]), container, "SkyLanterns" + i));
            }

            // BigToyPart
            BigToyPart_Pools = new List<UnityPool<BigToyPart>>();
            // For two prototypes this yields pools named BigToy0Part and BigToy1Part.
            for (int i = 0; i < BigToyPart_Prototypes.Count; i++)
            {
                int id = i;
                BigToyPart_Pools.Add(new UnityPool<BigToyPart>(() => Instantiate(BigToyPart_Prototypes[id]), container, "BigToy" + i + "Part"));
            }

            // The single-prototype pieces below each get one named pool.
            Rainbow_Pool = new UnityPool<Rainbow>(() => Instantiate(Rainbow_Prototype), container, "Rainbow");

            // Chooses the Acorn prototype when InitPools runs. The pool uses the reskin prototype
            // only when the level type is Event and the level key is exactly equal to this string;
            // C# string equality is ordinal and case-sensitive. Because the lambda is fixed here,
            // a later level change does not switch the prototype unless InitPools runs again.
            if (LevelLoadController.Match2Type == Match2Type.Event && LevelLoadController.LevelKey == "PatricksDay")
            {
                // Same pool name as the default branch, so only the instantiated prototype
                // differs.
                Acorn_Pool = new UnityPool<Acorn>(() => Instantiate(Acorn_Prototype_reSkin), container, "Acorn");
            }
            else
            {
                Acorn_Pool = new UnityPool<Acorn>(() => Instantiate(Acorn_Prototype), container, "Acorn");
            }

            Honey_Pool = new UnityPool<Honey>(() => Instantiate(Honey_Prototype), container, "Honey");
            Cap_Pool = new UnityPool<Cap>(() => Instantiate(Cap_Prototype), container, "Cap");
            Firework_Pool = new UnityPool<Firework>(() => Instantiate(Firework_Prototype), container, "Firework");
            CannonBomb_Pool = new UnityPool<CannonBomb>(() => Instantiate(CannonBomb_Prototype), container, "CannonBomb");
            BeehivePart_Pool = new UnityPool<BeehivePart>(() => Instantiate(BeehivePart_Prototype), container, "BeehivePart");
            BeehiveFull_Pool = new UnityPool<BeehiveFull>(() => Instantiate(BeehiveFull_Prototype), container, "BeehiveFull");
            BigToyFull_Pool = new UnityPool<BigToyFull>(() => Instantiate(BigToyFull_Prototype), container, "BigToyFull");

            // *Effects*
            // All pools of different prototypes are stored in separate lists, eery prototype should have only one pool
            BerryCrushEffect_Pools = new List<UnityPool<ParticleEffectBase>>();
            GrassCrushEffect_Pools = new List<UnityPool<ParticleEffectBase>>();
            BombCrushEffect_Pools = new List<UnityPool<EffectBase>>();
            BombBlotEffect_Pools = new List<UnityPool<ParticleEffectBase>>();
            StoneCrushEffect_Pool = new List<UnityPool<ParticleEffectBase>>();

            // Berry crush pool names are BerryCrush0, BerryCrush1 and so on.
            for (int i = 0; i < BerryCrushEffect_Prototypes.Count; i++)
            {
                int id = i;
                BerryCrushEffect_Pools.Add(new UnityPool<ParticleEffectBase>(()=> Instantiate(BerryCrushEffect_Prototypes[id]), container, "BerryCrush" + i));
            }
            for (int i = 0; i < GrassCrushEffect_Prototypes.Count; i++)
            {
                int id = i;
                GrassCrushEffect_Pools.Add(new UnityPool<ParticleEffectBase>(() => Instantiate(GrassCrushEffect_Prototypes[id]), container, "GrassCrush" + i));
            }
            for (int i = 0; i < BombCrushEffect_Prototypes.Count; i++)
            {
                int id = i;
                BombCrushEffect_Pools.Add(new UnityPool<EffectBase>(() => Instantiate(BombCrushEffect_Prototypes[id]), container, "BombCrush" + i));
            }
            for (int i = 0; i < BombBlotEffect_Prototypes.Count; i++)
            {
                int id = i;
                // The names carry an R before the index: BombBlotR0, BombBlotR1 and so on.
                BombBlotEffect_Pools.Add(new UnityPool<ParticleEffectBase>(() => Instantiate(BombBlotEffect_Prototypes[id]), container, "BombBlotR" + i));
            }
            for (int i = 0; i < StoneCrushEffect_Prototypes.Count; i++)
            {
                int id = i;
                // Stone crush pools use the constructor without a name, like the single effect
                // pools from CiderSpawnEffect_Pool onward.
                StoneCrushEffect_Pool.Add(new UnityPool<ParticleEffectBase>(() => Instantiate(StoneCrushEffect_Prototypes[id]), container));
            }
            // These first single effect pools are named; the ones from CiderSpawnEffect_Pool
            // through TournamentScorePanelEffect_Pool use the two-argument constructor without a
            // name.
            BombAppearEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(BombAppearEffect_Prototype), container, "BombAppear");
            ComboAppearEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(ComboAppearEffect_Prototype), container, "ComboAppear");
            RainbowCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(RainbowCrushEffect_Prototype), container, "RainbowCrush");
            RainbowMixCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(RainbowMixCrushEffect_Prototype), container, "RainbowMixCrush");
            RainbowChipsDefeatEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(RainbowChipsDefeatEffect_Prototype), container, "RainbowChipsDefeat");
            // Typed as SmoothLightning to match its prototype field.
            RainbowLightning_Pool = new UnityPool<SmoothLightning>(() => Instantiate(RainbowLightning_Prototype), container, "RainbowLightning");
            CiderSpawnEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(CiderSpawnEffect_Prototype), container);
            ScarecrowSpawnEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(ScarecrowSpawnEffect_Prototype), container);
            TornadoSpawnEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(TornadoSpawnEffect_Prototype), container);
            // Built from CollapseIntoBooster_Prototype, although the property is named
            // CollapseIntoBoosterEffect_Pool.
            CollapseIntoBoosterEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(CollapseIntoBooster_Prototype), container);
            // The two timer bomb effect pools are typed SimpleEffect, matching their prototype
            // fields.
            TimerBombExplosion_Pool = new UnityPool<SimpleEffect>(() => Instantiate(TimerBombExplosion_Prototype), container);
            TimerBombMatching_Pool = new UnityPool<SimpleEffect>(() => Instantiate(TimerBombMatching_Prototype), container);
            CannonBombBall_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(CannonBombBall_Prototype), container);
            CannonBombBallHit_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(CannonBombBallHit_Prototype), container);
            CannonBombBallUse_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(CannonBombBallUse_Prototype), container);
            LockCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(LockCrushEffect_Prototype), container);
            BlisterCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(BlisterCrushEffect_Prototype), container);
            IceCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(IceCrushEffect_Prototype), container);
            BlockCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(BlockCrushEffect_Prototype), container);
            EggChickenCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(EggChickenCrushEffect_Prototype), container);
            HoneyCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(HoneyCrushEffect_Prototype), container);
            BottleCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(BottleCrushEffect_Prototype), container);
            SoilCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(SoilCrushEffect_Prototype), container);
            ColorBoxCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(ColorBoxCrushEffect_Prototype), container);
            GoodsKitBaseEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(GoodsKitBaseEffect_Prototype), container);
            GoodsKitGoodCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(GoodsKitGoodCrushEffect_Prototype), container);
            GoodsKitCoverEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(GoodsKitCoverEffect_Prototype), container);
            FireworkCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(FireworkCrushEffect_Prototype), container);
            FireworkDebrisEffect_Pool = new UnityPool<EffectBase>(() => Instantiate(FireworkDebrisEffect_Prototype), container);

            // One unnamed EffectBase pool per lasso prototype, index for index.
            LassoBoosterEffect_Pool = new List<UnityPool<EffectBase>>();
            for (int i = 0; i < LassoBoosterEffect_Prototypes.Count; i++)
            {
                int id = i;
                LassoBoosterEffect_Pool.Add(new UnityPool<EffectBase>(() => Instantiate(LassoBoosterEffect_Prototypes[id]), container));
            }
            MowingMachineBoosterEffect_Pool = new UnityPool<EffectBase>(() => Instantiate(MowingMachineBoosterEffect_Prototype), container);
            BullBoosterEffect_Pool = new UnityPool<EffectBase>(() => Instantiate(BullBoosterEffect_Prototype), container);
            MoleBoosterEffect_Pool = new UnityPool<EffectBase>(() => Instantiate(MoleBoosterEffect_Prototype), container);
            MillBoosterEffect_Pool = new UnityPool<EffectBase>(() => Instantiate(MillBoosterEffect_Prototype), container);
            TournamentScoreEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(TournamentScoreEffect_Prototype), container);
            TournamentScorePanelEffect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(TournamentScorePanelEffect_Prototype), container);

            // Named pools resume here, each named after its prototype field without the _Prototype
            // suffix.
            FinGoalChip_Pool  = new UnityPool<ParticleEffectBase>(() => Instantiate(FinGoalChip_Prototype), container, "FinGoalChip");
            FlyGoalChip_Pool  = new UnityPool<ParticleEffectBase>(() => Instantiate(FlyGoalChip_Prototype), container, "FlyGoalChip");
            FlyCoin_Pool      = new UnityPool<ParticleEffectBase>(() => Instantiate(FlyCoin_Prototype), container, "FlyCoin");
            FlyEnergy_Pool    = new UnityPool<ParticleEffectBase>(() => Instantiate(FlyEnergy_Prototype), container, "FlyEnergy");
            FlyParticle_Pool  = new UnityPool<ParticleEffectBase>(() => Instantiate(FlyParticle_Prototype), container, "FlyParticle");
            FlyCollapseToBooster_Pool  = new UnityPool<ParticleEffectBase>(() => Instantiate(FlyCollapseToBooster_Prototype), container, "FlyCollapseToBooster");
            FlyLadybug_Pool      = new UnityPool<EffectBase>(() => Instantiate(FlyLadybug_Prototype), container, "FlyLadybug");
            FlyBee_Pool      = new UnityPool<EffectBase>(() => Instantiate(FlyBee_Prototype), container, "FlyBee");
            BombCollect_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(BombCollect_Prototype), container, "BombCollect");
            GroundCoin_Pool = new UnityPool<ParticleEffectBase>(() => Instantiate(GroundCoin_Prototype), container, "GroundCoin");

        }

        // Precache all possible pool members
        protected void Precache()
        {
            // Cache receives 15 for every berry crush pool, so three prototypes mean three calls
            // of 15 each.
            foreach (var pool in BerryCrushEffect_Pools)
                pool.Cache(15);
            // Every bomb variant pool gets Cache(3), however many bomb prototypes there are.
            foreach (var pool in Bomb_Pools)
                pool.Cache(3);
            BombAppearEffect_Pool.Cache(6);
            // These fixed indexes 0 to 3 require BombCrushEffect_Prototypes to have at least four
            // entries; otherwise the list indexer throws ArgumentOutOfRangeException during Init.
            // A fifth entry would get a pool but no precache call.
            BombCrushEffect_Pools[0].Cache(10);
            BombCrushEffect_Pools[1].Cache(10);
            BombCrushEffect_Pools[2].Cache(10);
            BombCrushEffect_Pools[3].Cache(2);
            // The cannon ball and hit effect pools each get 15; the cannon ball use pool is not
            // precached.
            CannonBombBall_Pool.Cache(15);
            CannonBombBallHit_Pool.Cache(15);
            // The tournament score panel pool gets 15 and the flying energy pool gets 10. Every
            // other single pool gets no Cache call here.
            TournamentScorePanelEffect_Pool.Cache(15);
            FlyEnergy_Pool.Cache(10);
        }
    }
}
