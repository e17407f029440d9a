/*
 * Carries out the tile-clear boost on the boost's first selected tile. ProcessBoost swaps the
 * tile's layer-hit sounds for delayed ones and strikes the tile in one of four ways. It then
 * queues the hand's Appear and Clamp events, shows the companion, plays the boost sound and puts
 * the layer-hit sounds back.
 */
namespace Alsanor.Hex4
{
    using Entitas;

    public class AcceptTileClearBoost : AcceptBoost
    {
        /// <summary>
        /// Seconds of delay given to moved sounds; later than the Appear (0.5 s) and Clamp (1.0 s)
        /// events that ProcessBoost queues.
        /// </summary>
        private float playSoundDelay = 1.2f;

        [Inject]
        public HitAllLayersSignal hitAllLayers {
            get;
            set;
        }

        [Inject]
        public IBoard board {
            get;
            set;
        }

        [Inject]
        public ShowCompanionCharacterSignal showCompanionAtPositionSignal {
            get;
            set;
        }

        [Inject]
        public SetCompanionCharacterStateSignal setCompanionCharacterStateSignal {
            get;
            set;
        }

        [Inject]
        public HitBossSignal hitBoss {
            get;
            set;
        }

        [Inject]
        public ISkillDic skillDic {
            get;
            set;
        }

        [Inject]
        public HitItemSignal hitItem {
            get;
            set;
        }

        protected override BoostType boostType {
            get { return BoostType.TileClear; }
        }

        /// <summary>
        /// True when the tile's cover-layer entity has HitStopping; such a cover takes the whole
        /// hit in ProcessBoost.
        /// </summary>
        private bool hasCoverHitStopping(int index) {
            Entity cover = board.GetItemAt(LayerId.Covers, index);

            if (cover.HasComponent(CId.HitStopping)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gives every entity at the tile that holds a non-null PlaySound a PlaySoundAtLayerHit
        /// with the same audioId, so the layer-hit sound exists again once the boost is done.
        /// </summary>
        private void RestorePlaySound(int index) {

            var list = board.GetItemsAt(index);

            for (int i = 0; i < list.Count; i++) {

                var hasPlaySound = list[i].HasComponent(CId.PlaySound);
                var item = list[i];

                if (hasPlaySound) {
                    var playSound = item.GetComponent<PlaySound>(CId.PlaySound);

                    if (playSound != null) {
                        var playSoundNew = item.AddComponent<PlaySound>(CId.PlaySoundAtLayerHit);
                        playSoundNew.audioId = playSound.audioId;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces each PlaySoundAtLayerHit on the tile's entities with a PlaySound of the same
        /// audioId, delayed by playSoundDelay; entities without that component are untouched.
        /// </summary>
        private void DelayPlaySound(int index) {

            var list = board.GetItemsAt(index);

            for (int i = 0; i < list.Count; i++) {

                var hasPlaySound = list[i].HasComponent(CId.PlaySoundAtLayerHit);
                var item = list[i];

                if (hasPlaySound) {
                    var playSound = item.GetComponent<PlaySound>(CId.PlaySoundAtLayerHit);
                    item.RemoveComponent(CId.PlaySoundAtLayerHit);

                    if (playSound != null) {
                        var playSoundNew = item.AddComponent<PlaySound>(CId.PlaySound);
                        playSoundNew.audioId = playSound.audioId;
                        playSoundNew.delay = playSoundDelay;
                    }
                }
            }
        }
        protected override bool ProcessBoost() {
            var tileIndex = boost.GetSelectionAt(0);

            // Done before any hit is dispatched, while the layer-hit sounds are still in place.
            DelayPlaySound(tileIndex);

            var item = board.GetItemAt(LayerId.Items, tileIndex);


            // Only one branch runs: a hit-stopping cover wins, then an activatable item, then a
            // boss or treasure box, and otherwise every entity with hit points.
            if (hasCoverHitStopping(tileIndex)) {
                hitAllLayers.Dispatch(tileIndex, false);

            } else if (item.HasComponent(CId.Activatable)) {
                item.EnsureComponent<Activated>(CId.Activated);

            } else if (item.HasComponent(CId.HittableBoss) || item.HasComponent(CId.HittableTreasureBox)) {
                var useTileClearBoostDamageAmount = 101; //包手条件满足时，移除瓷片的Id写死在此
                var useSkill = skillDic.getSkillByID(useTileClearBoostDamageAmount);
                var damageAmount = useSkill.bossDamage;
                hitBoss.Dispatch(new int[] { tileIndex }, damageAmount, true);

            } else {
                var items = board.GetItemsAt(tileIndex);

                // Counting down keeps the remaining indices valid should a hit shrink this list;
                // each entity with Hitpoints gets one hit.
                for (int i = (items.Count - 1); i >= 0; --i) {
                    var entity = items[i];

                    if (entity.HasComponent(CId.Hitpoints)) {
                        hitItem.Dispatch(entity, false);
                    }
                }
            }

            // Sets a delay for when the boost appears.
            UnityEngine.Vector3 screenPosition = board.GetScreenPos(tileIndex);
            var appearClampingEvents = boost.item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            var handEvent = new ItemEvents.Event { id = ItemEventId.Appear, delay = 0.5f };
            handEvent.options.Add("targetPosition", screenPosition);
            handEvent.options.Add("type", ProjectileType.Hand);
            appearClampingEvents.events.Add(handEvent);
            // The variable is reused for the tile's item, whose Clamp event at 1.0 s follows the
            // hand's Appear at 0.5 s.
            appearClampingEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            appearClampingEvents.events.Add(new ItemEvents.Event { id = ItemEventId.Clamp, delay = 1.0f });

            showCompanionAtPositionSignal.Dispatch(CharacterPosition.middle, 0f, null);
            setCompanionCharacterStateSignal.Dispatch(CharacterState.boost_launch, true);
            audioService.Play(AudioId.BoostSlappyHand, true);

            RestorePlaySound(tileIndex);

            return true;
        }
    }
}
