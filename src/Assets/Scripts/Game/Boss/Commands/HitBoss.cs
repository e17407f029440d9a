/*
 * Applies a hit to the boss or to the treasure box found among the given cells. A boss hit adds
 * damage, picks a random hit sound and may stun the boss. A treasure-box hit marks the first
 * TreasureBox entity with one point of damage. Processing stops at the first boss cell, so later
 * indices are ignored once the boss has been hit.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class HitBoss : Command
    {
        /// <summary>
        /// Pool of hit sounds; SeededRandom.NextInt with the array length picks an index into it.
        /// </summary>
        static AudioId[] _bossHitAudio = new[] { AudioId.BossHit1, AudioId.BossHit2, AudioId.BossHit3 };

        [Inject]
        public IList<int> indices { get; set; }

        [Inject]
        public int damage { get; set; }

        [Inject]
        public bool stun { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public IBoss boss { get; set; }

        public override void Execute()
        {
            foreach (var i in indices)
            {
                var item = board.GetItemAt(LayerId.Items, i);
                if (item.HasComponent(CId.HittableBoss))
                {
                    var bossDamage = item.EnsureComponent<BossDamage>(CId.BossDamage);
                    // Damage accumulates on the component: a pending 2 plus a hit of 3 leaves 5.
                    bossDamage.amount += damage;
                    var bossHitSound = item.EnsureComponent<PlaySound>(CId.PlaySound);
                    bossHitSound.audioId = _bossHitAudio[Alsanor.Utils.SeededRandom.NextInt(_bossHitAudio.Length)]; 
                    // The sound reuses the entity's base event delay when one is present.
                    if (item.HasComponent(CId.ItemEventsBaseDelay))
                    {
                        var baseDelay = item.GetComponent<Delay>(CId.ItemEventsBaseDelay);
                        bossHitSound.delay = baseDelay.delay;
                    }
                    // Stun is sticky: a false stun argument never clears an existing stun, and the
                    // stunned-hit count is zeroed only while the boss is unstunned.
                    boss.isStunned |= stun;
                    if (!boss.isStunned)
                    {
                        boss.hitNumInStunned = 0;
                    }
                    break;
                }
                if (item.HasComponent(CId.HittableTreasureBox))
                {
                    var boxIndices = board.FindItemIndicesWithComponent(LayerId.Items, CId.TreasureBox);
                    if (boxIndices.Count > 0)
                    {
                        var box = board.GetItemAt(LayerId.Items, boxIndices[0]);
                        // A box that already has BossDamage is left alone, so several hits in one
                        // pass add only one point. The sound goes on the hit cell's entity, not on
                        // the box.
                        if (!box.HasComponent(CId.BossDamage))
                        {
                            var bossDamage = box.AddComponent<BossDamage>(CId.BossDamage);
                            bossDamage.amount = 1;
                            var bossHitSound = item.EnsureComponent<PlaySound>(CId.PlaySound);
                            bossHitSound.audioId = _bossHitAudio[Alsanor.Utils.SeededRandom.NextInt(_bossHitAudio.Length)];
                        }
                    }
                }
            }
        }
    }
}
