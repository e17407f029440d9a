/*
 * Parses the game configuration JSON into boss definitions and named spawning sets. Boss ammo type
 * names go through the fixed bossTypes table to a board type code and a layer. Spawning item names
 * go through the _itemTypes table to a type code. Update must run before GetBoss, GetSpawiningSet
 * or availableSpawningSets, because their lists are only created there.
 */
using System;

using System.Collections;
using System.Collections.Generic;

using Alsanor.Foundation.Json;


namespace Alsanor.Hex4
{
    public class GameConfig:IGameConfig
	{
		// bosses
		private const string BOSSES_KEY = "bosses";
		private const string HITPOINTS_KEY = "hitpoints";
		private const string INTERVAL_KEY = "interval";
		private const string NAME_KEY = "name";
		private const string ATTACK_KEY = "attack";
		private const string STUNNED_ATTACK_KEY = "stunedattack";
		/// <summary>
		/// Shares the "interval" key with INTERVAL_KEY but is read inside the stunned-attack node.
		/// </summary>
		private const string STUNNED_ATTACK_INTERVAL = "interval";
		private const string AMMO_KEY = "ammo";
		private const string TYPE_KEY = "type";
		private const string AMOUNT_KEY = "amount";
		private const string PROBABILITY_KEY = "probability";
		private const string PATTERN_KEY = "pattern";
		
		/// <summary>
		/// Matched against the lowercased ammo type, so the names here must be lowercase to be
		/// found.
		/// </summary>
		private List<BossType> bossTypes = new List<BossType>()
		{
			new BossType(){name = "fishcan", type = "=", layerId = LayerId.Items} ,
			new BossType(){name = "dirt", type = "d", layerId = LayerId.Items} ,
			new BossType(){name = "cheese", type = "V", layerId = LayerId.Items},
			new BossType(){name = "cage", type = "#", layerId = LayerId.Covers}, 
			new BossType(){name = "tape", type = "J", layerId = LayerId.Covers}, 
			new BossType(){name = "creator", type = "C", layerId = LayerId.Fields}, 
			new BossType(){name = "ican", type = "i", layerId = LayerId.Items},
			new BossType(){name = "question", type = "Q", layerId = LayerId.Items}
		};
		
		public List<BossData> bosses{ get; private set;}
        private IList<SpawingSet> _spawningSets;

        public class SpawingSet{
            public string name;
            public List<SpawingItem> items = new List<SpawingItem>();
        }

        public class SpawingItem{
            public string type;
            public int probability;
            public int hitpoints;
            /// <summary>
            /// Running total that includes this item: probabilities 30, 50 and 20 give 30, 80 and
            /// 100.
            /// </summary>
            public int accumulatedProbability;
        }

        private struct BossType
		{
			public string type;
			public LayerId layerId;
			public string name;
		}
		
		/// <summary>
		/// Keys are compared exactly, including case, against each spawning item's "type"; names
		/// not listed here are skipped.
		/// </summary>
		private Dictionary<string, string> _itemTypes = new Dictionary<string, string>()
		{
			{"Line Droid","s"},
			{"Ring Droid","b"}, 
			{"Rainbow Droid","r"},
			{"Star Droid","S"},
			{"Tri Droid","Z"},
			{"Double Ring Droid","B"},
			{"Ring Rainbow Droid","Y"},
			{"Line Rainbow Droid","X"},
			{"Double Rainbow Droid","R"},
			{"Fish Can","="},                
			{"Cage","#"},
			{"Tape","J"},
			{"Viral","V"},
			{"Dirt","d"},
			{"Iron Can","i"},
			{"Cloud","CC"},
			{"Canon","g"},
			{"Climber","c"}
		};
		
		private const string SPAWNING_SETS_KEY = "spawingSets";
		private const string ITEMS_KEY = "items";
		
		/// <summary>
		/// Each call replaces both the boss list and the spawning sets rather than merging.
		/// </summary>
		public void Update(JSONNode data)
		{
			UpdateBoss(data.GetCollection(BOSSES_KEY));
			UpdateSpawningSets (data.GetCollection (SPAWNING_SETS_KEY));
		}
		
		private void UpdateSpawningSets (IList<JSONNode> data)
		{
			_spawningSets = new List<SpawingSet>();
			
			foreach(JSONNode spawingSetData in data)
			{
				JSONArray itemsData = spawingSetData.GetCollection(ITEMS_KEY);
				List<SpawingItem> items = GetSpawingItems(itemsData);
				
				_spawningSets.Add(new SpawingSet()
				{
					name = spawingSetData.GetString(NAME_KEY),
					items = items
				});
			}
		}
		
		private List<SpawingItem> GetSpawingItems (IList<JSONNode> data)
		{
			List<SpawingItem> items = new List<SpawingItem>();
			
			int accumulativeProbability = 0;
			
			foreach(JSONNode itemData in data)
			{
				string typeName = itemData.GetString(TYPE_KEY);
				
				string itemType;
				int probability = itemData.GetInt(PROBABILITY_KEY);
				// The total grows before the type lookup, so a skipped item still counts. Example:
				// an unknown type with 30 followed by a known one with 50 gives the known item 80.
				accumulativeProbability += probability;
				
				if (_itemTypes.TryGetValue(typeName,out itemType))
				{
					items.Add(new SpawingItem()
					{                        
						type = itemType,
						hitpoints = itemData.GetInt(HITPOINTS_KEY),
						probability = probability,
						accumulatedProbability = accumulativeProbability
					});
				}                
			}
			
			return items;                                
		}                               
		
		/// <summary>
		/// Returns the first set with this name, or null if none matches.
		/// </summary>
		public SpawingSet GetSpawiningSet(string name)
		{
			SpawingSet spawingSetResult = null;
			
			foreach(SpawingSet s in _spawningSets)
			{
				if (s.name == name)
				{
					spawingSetResult = s;
					break;
				}
			}
			
			return spawingSetResult;
		}
		
		
		/// <summary>
		/// Builds a new list of set names on every read, in config order.
		/// </summary>
		public List<string> availableSpawningSets 
		{
			get
			{
				List<string> r = new List<string>();
				foreach(SpawingSet spawingSet in _spawningSets)
				{
					r.Add(spawingSet.name);
				}
				return r;
			}
		}
		
		public void UpdateBoss(IList<JSONNode> data)
		{
			bosses = new List<BossData>();
			foreach(JSONNode b in data)
			{
				BossData boss = new BossData()
				{
					hitpoints = b.GetInt(HITPOINTS_KEY),
					interval = b.GetInt(INTERVAL_KEY),
					name = b.GetString(NAME_KEY),
					pattern = b.GetString(PATTERN_KEY),
					attacks = new List<AttackData>()
				};
				
				// The stunned-attack fields are set only when that node exists and otherwise keep
				// their defaults.
				if (b.HasKey(STUNNED_ATTACK_KEY))
				{
					JSONNode stunnedAttackData = b.GetNode(STUNNED_ATTACK_KEY);
					boss.stunned_attack_amount = stunnedAttackData.GetInt(AMOUNT_KEY);
					boss.stunned_attack_interval = stunnedAttackData.GetInt(STUNNED_ATTACK_INTERVAL);
					// The spawning set name is read under the "spawingSets" key inside the
					// stunned-attack node.
					boss.stunned_attack_spawingset = stunnedAttackData.GetString(SPAWNING_SETS_KEY);
				}
				
				bosses.Add(boss);                
				
				
				foreach(JSONNode attackData in b.GetCollection(ATTACK_KEY))
				{
					AttackData attack_data = new AttackData()
					{
						probability = attackData.GetInt(PROBABILITY_KEY),
						ammo = new List<AmmoData>()
					};
					
					boss.attacks.Add(attack_data);
					
					foreach(JSONNode ammoData in attackData.GetCollection(AMMO_KEY))
					{                        
						// Lowercased so that config values such as "Cage" match the lowercase
						// bossTypes names.
						string name = ammoData.GetString(TYPE_KEY).ToLower();
						BossType bossType = GetBossTypeFromName(name);
						
						AmmoData ammo_data = new AmmoData()
						{
							amount = ammoData.GetInt(AMOUNT_KEY),
							hitpoints = ammoData.GetInt(HITPOINTS_KEY),
							type = bossType.type,
							layer = bossType.layerId
						};
						
						attack_data.ammo.Add(ammo_data);
					}                                        
				}
			}
		}
		
		/// <summary>
		/// An unknown name returns default(BossType), with a null type and the default LayerId.
		/// </summary>
		private BossType GetBossTypeFromName(string name)
		{
			for (int i=0;i<bossTypes.Count;i++)
			{                
				BossType bt = bossTypes[i];
				if (bt.name == name)
				{
					return bt;
				}
			}
			return new BossType();
		}
		
		
		/// <summary>
		/// Linear search returning the first boss with this name, or null.
		/// </summary>
		public BossData GetBoss(string name)
		{
			for (int i=0; i<bosses.Count; i++)
			{
				BossData b = bosses[i];
				if (b.name == name)
				{
					return b;
				}
			}
			return null;
		}               
	}
}
