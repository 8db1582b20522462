/*
 * Implements a firework chip that cannot be replaced. On destruction it plays effects, reports a
 * collect and fires three rockets that explode target slots. Rocket targets come first from the
 * uncompleted collecting tasks: one random slot per task with candidates. Remaining candidates
 * fill any gap, then any random slot that holds a chip or block. The chip is removed and despawned
 * only after the rockets' flight time and its own destroy animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Firework : ChipBehaviour
    {
        public int Id = 0;
        public SpriteRenderer Sr;
        public Sprite[] sprites;
        public Transform RocketStart;

        private Chip chip;

        private void Awake()
        {
            // An assigned Sr is kept; the first child SpriteRenderer is used only when none is
            // set.
            if (!Sr) Sr = GetComponentInChildren<SpriteRenderer>();

            chip = GetComponent<Chip>();
            chip.chipType = "Firework";
            chip.lockReplace = true;
            //чтобы ракета появлялась сразу после спавна
            //предотвращаем баг когда ракета появляется только после свайпа
            FieldAssistant.main.CacheItem(this);
            
            chip.DestroyChipAction += (() =>
            {
                StartCoroutine(DestroyChipFunction());
            });
        }

        private void OnDestroy()
        {
            matching = false;

            FieldAssistant.main.RemoveCachedItem(this);
        }

        public void Initialize()
        {
            chip.id = Id;
            // An Id outside sprites leaves the current sprite in place but still sets the chip id.
            if (Id < sprites.Length)
                Sr.sprite = sprites[Id];
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();            

            matching = false;
            chip.animController.Stop();
            // Stops any unfinished destroy routine, so a reused firework does not keep firing
            // rockets.
            StopAllCoroutines();
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();

            chip.lockReplace = true;
            chip.animController.Play("FadeInAnim");
            chip.animController.PlayQueued("IdleAnim");
            FieldAssistant.main.CacheItem(this);
        }

        public override Chip GetChip()
        {
            return chip;
        }
     
        IEnumerator DestroyChipFunction()
        {
            // A destroy-locked chip only clears its destroing flag and stays on the board.
            if (chip.lockDestroy)
            {
                chip.destroing = false;
                yield break;
            }

            chip.collapseToPowerup = false;
            matching = true;

            chip.animController.Play("DestroyAnim");

            MonoSingleton<PoolManager>.Instance.FireworkCrushEffect_Pool.GetObject().Spawn(null, transform.position);
            
            AudioAssistant.ShotForced(Constants.BombCrushSounds[1], 0.1f);
            // Half a second for the destroy animation and effect before the collect and the
            // rockets.
            yield return new WaitForSeconds(0.5f);
            
            var collectLogic = SessionAssistant.logic;
            collectLogic.Collect(new CollectItemData
            {
                id = 9, //раньше использовалась херня для отрисования ракет, я переписала, теперь они сами отрисовываются, то есть кол-во ракет тут не важно
                item = transform,
                bornPos = transform.position,
                prefabName = "Firework"
            });

            yield return StartCoroutine(TaskChipsDestroyRoutine(3));
            

            matching = false;
            chip.ParentRemove();

            var wait_anim = new WaitWhile(() => chip.animController.isPlaying);
            yield return wait_anim;

            Despawn();
        }

        /// <summary>
        /// Adds entries only for uncompleted tasks.
        /// </summary>
        void SetTargetList(ref Dictionary<int, List<Slot>> targetList,
                                 List<CollectingTask> collecting)
        { 
            for (int i = 0; i < collecting.Count; i++)
            {
                if (!collecting[i].Complete)
                {
                    SetTargets(ref targetList, collecting[i].TargetId);
                }
            }
        }

        void SetTargets(ref Dictionary<int, List<Slot>> targetsList,
                              int targetId)
        {
            // Maps each target id to candidate slots. Dictionary.Add throws if two uncompleted
            // tasks share a target id. Ids not listed here get no entry and so get no preferred
            // rocket target.
            switch ((Constants.ChipType)targetId)
            {               
                case Constants.ChipType.PhotoPart:
                    targetsList.Add(targetId, GetPhotoPartSlots());  
                    break;
                case Constants.ChipType.Pumpkin:
                case Constants.ChipType.Barrel:
                case Constants.ChipType.Tomato:
                case Constants.ChipType.Eggplant:
                case Constants.ChipType.Cheeze:
                case Constants.ChipType.Watermelon:
                case Constants.ChipType.Nut:
                    targetsList.Add(targetId, GetColorSlots(targetId));
                    break;
                case Constants.ChipType.Jam:
                    targetsList.Add(targetId, GetJamSlots());
                    break;

                //ВНИМАНИЕ! при добавлении нового типа фишек для понгов (минда, диамонд, руда)
                //нужно вписать сюда
            }
        }

        List<Slot> GetJamSlots()
        {
            List<Slot> ret = new List<Slot>();

            var jams = FieldAssistant.main.GetCachedItems(typeof(Juice));

            if (jams != null && 0 < jams.Count)
            {
                for (int i = 0; i < jams.Count; i++)
                {
                    var jam = (Juice)jams[i];
                    // Targets the slot below each juice item, and only when that slot holds a
                    // chip.
                    var slot = jam.GetChip().parentSlot.slot.bottomSlot;
                    if (slot.GetChip())
                        ret.Add(slot);
                }
            }
            return ret;
        }

        List<Slot> GetColorSlots(int itemId)
        {
            List<Slot> ret = new List<Slot>();

            // Flowerbeds with a matching Id are added first, then every slot whose chip has that
            // id and is not a firework or an empty chip.
            var flowersbed = FieldAssistant.main.GetCachedItems(typeof(Flowerbed));
            if (flowersbed != null && 0 < flowersbed.Count)
            {
                for (int i = 0; i < flowersbed.Count; i++)
                {
                    var flower = (Flowerbed)flowersbed[i];
                    if (flower.Id == itemId)
                        ret.Add(flower.slot);
                }
            }

            var allSlots = FieldAssistant.main.allSlots;
            for (int i = 0; i < allSlots.Count; i++)
            {
                if (allSlots[i].GetChip()
                     && allSlots[i].GetChip().id == itemId
                     && allSlots[i].GetChip().chipType != "Firework"
                     && allSlots[i].GetChip().chipType != "Empty")
                {
                    ret.Add(allSlots[i]);
                }
            }

            return ret;
        }

        List<Slot> GetPhotoPartSlots()
        { 
            List<Slot> ret = new List<Slot>();

            var gnomes = FieldAssistant.main.GetCachedItems(typeof(Gnome));
            if (gnomes != null && 0 < gnomes.Count)
            {
                for (int i = 0; i < gnomes.Count; i++)
                {
                    var gnome = (Gnome)gnomes[i];
                    // Gnome bounds are inclusive on both ends. Only jelly cells holding a
                    // non-firework chip are kept.
                    for (int x = gnome.startX; x <= gnome.endX; x++)
                    {
                        for (int y = gnome.startY; y <= gnome.endY; y++)
                        {
                            var jelly = FieldAssistant.main.GetJelly(x, y);
                            if (jelly
                           && jelly.slot
                           && jelly.slot.GetChip()
                           && jelly.slot.GetChip().chipType != "Firework")
                            {
                                ret.Add(jelly.slot);
                            }
                        }
                    }
                }
            }
            return ret;
        }

        void SetRocketDestinationList(ref List<Slot> destList,
                                            Dictionary<int, List<Slot>> targetList,
                                            List<CollectingTask> collecting,
                                            int rocketAmount)
        {
            // записываем идеальные клетки в максимум 3
            for (int i = 0; i < collecting.Count; i++)
            {
                // Takes at most one slot per task and removes it from that task's list. The
                // fallback pool below then holds only slots that were not picked.
                var targetId = collecting[i].TargetId;
                if (targetList.ContainsKey(targetId))
                {
                    var list = targetList[targetId];
                    if(0 < list.Count)
                    {
                        var rnd = Random.Range(0, list.Count - 1);
                        destList.Add(list[rnd]);
                        list.RemoveAt(rnd);
                    }
                }
            }


            // если идеальных мало то заполняем другими
            if (destList.Count < rocketAmount)
            {
                // Example: 3 rockets and two tasks with candidates give 2 picks. The third comes
                // from the combined leftovers if any remain.
                var randomSlots = GetRandomTable(targetList);
                var badRocketCount = rocketAmount - destList.Count;

                for (; 0 < badRocketCount && 0 < randomSlots.Count; badRocketCount--)
                {
                    var rnd = Random.Range(0, randomSlots.Count - 1);
                    destList.Add(randomSlots[rnd]);
                    randomSlots.RemoveAt(rnd);
                }
            }
        }


        List<Slot> GetRandomTable(Dictionary<int, List<Slot>> table)
        {
            List<Slot> ret = new List<Slot>();

            foreach (KeyValuePair<int, List<Slot>> item in table)
            {
                if(0 < item.Value.Count)
                    ret.AddRange(item.Value);
            }
            return ret;
        }

        protected IEnumerator TaskChipsDestroyRoutine(int rocketCount)
        {
            List<Slot> rocketDestList = new List<Slot>();
            Dictionary<int, List<Slot>> targetList = new Dictionary<int, List<Slot>>();

            var collectLogic = SessionAssistant.logic;

            if (collectLogic && 0 < collectLogic.TaskList.Count)
            {
                SetTargetList(ref targetList, collectLogic.TaskList);
                SetRocketDestinationList(ref rocketDestList, targetList, collectLogic.TaskList, rocketCount);                
            }

            if(rocketDestList.Count < rocketCount)
            {
                int rocketsLeft = rocketCount - rocketDestList.Count;
                for (int i = 0; i < rocketsLeft; i++)
                {
                    // Any shortfall is filled with random slots that hold a chip or block and are
                    // not already chosen.
                    rocketDestList.Add(FieldAssistant.main.GetRandomSlot(x => (x.GetChip() || x.GetBlock())  && !rocketDestList.Contains(x), x => true));
                }
            }


            float animDuration = 0.1f;

            foreach (var target in rocketDestList)
            {
                // Each rocket starts at RocketStart. Its slot explodes when that rocket's flight
                // ends, and the sound plays 0.1s earlier.
                var rocket = ContentAssistant.main.GetItem("Rocket", RocketStart.transform.position);                
                animDuration = rocket.GetComponent<FlyAnimation>().FlyTo(target.transform.position, Vector3.one); 
                InvokeHelper.Invoke(() => target.ProcessExplode(), animDuration);
                AudioAssistant.ShotForced(Constants.BombCrushSounds[0], animDuration - 0.1f);
            }            
            // Waits for the flight time of the last rocket launched. With an empty list it waits
            // 0.1s.
            yield return new WaitForSeconds(animDuration);
        }
    }
}
