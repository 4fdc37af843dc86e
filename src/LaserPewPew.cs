/*
 * Runs the centipede's laser as a repeating cycle of cooldown, charge and fire. While
 * movingTowardFiringPos is set, Update counts CoolDownTimer seconds and then sends
 * "CoolDownFinished" to the centipede once. A "ReadyToFire" event stores the section index and
 * sets canfire. Update then turns the centipede toward that segment, charges for ChargeUpTimer
 * seconds while tinting the bulbs, and starts Fire. Fire sweeps the beam over four targets, kills
 * buildings and damages the player, then sends "FinishedFiring", restarts the cooldown and fades
 * the bulbs.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class LaserPewPew : MonoBehaviour {
	
	Transform BuildingSection1;
	Transform BuildingSection2;
	Transform BuildingSection3;
	Transform BuildingSection4;
	Transform BuildingSection5;
	Transform BuildingSection6;
	
	Transform BulbHead;
	Transform BulbNeck1;
	Transform BulbNeck2;
	Transform BulbBody1;
	Transform BulbBody2;
	Transform BulbBody3;
	Transform BulbBody4;
	Transform BulbHind;
	
	Transform myParticlesIn;
	Transform myParticlesOut;
	Transform myParticlesBurn;
	Transform myFlare;
	
	ParticleSystem mySystemIn;
	ParticleSystem mySystemOut;
	ParticleSystem mySystemBurn;
	
	CoolDownEventArg myArg;
	FinishedFiringEventArg myfireArg;
	
	GameObject centipede;
	
	LineRenderer myLine;
	LensFlare myLensFlare;
	
	public float ChargeUpTimer;
	public float ActiveFireTimer;
	public float destructionRadius;
	public float LerpSpeed;
	public float LerpAcceptDist;
	public float CoolDownTimer;
	public float TowerDestructiontimer;
	
	public int Damage;
	
	public bool movingTowardFiringPos;
	bool canfire;
	bool messagesent;
	bool towerdestroyed;
	bool cooldownfinished;
	
	float ChargeUpCount;
	float CoolDownCount;
	
	List<Transform> mytargets;
	/// <summary>
	/// Holds the six building segments in order, so section indices 0 to 5 select
	/// Buildings_Segment_1 through Buildings_Segment_6.
	/// </summary>
	List<Transform> BuildingSections;
	List<Transform> myBulbs;
	
	int sectionNumber;
	
	/// <summary>
	/// Counts down from TowerDestructiontimer while the beam is on its third target. Once it drops
	/// below zero, the section's "Building_1" receives a "DeathEvent".
	/// </summary>
	float healingtowercountdown;
	
	bool playedchargeSound;
	bool playedfiredSound;
	
	void Start () 
	{
		myFlare = GameObject.Find("CentiFlare").transform;
		myLensFlare = myFlare.GetComponent<LensFlare>();
		// The flare and particle objects start hidden and are shown only during charge and fire.
		myLensFlare.gameObject.SetActive(false);
		
		myParticlesIn = GameObject.Find("CentipedeParticlesIn").transform;
		myParticlesOut = GameObject.Find("CentipedeParticlesOut").transform;
		myParticlesBurn = GameObject.Find("CentipedeParticlesBurn").transform;
		
		mySystemIn = myParticlesIn.GetComponent<ParticleSystem>();
		mySystemOut = myParticlesOut.GetComponent<ParticleSystem>();
		mySystemBurn = myParticlesBurn.GetComponent<ParticleSystem>();
		
		mySystemIn.gameObject.SetActive(false);
		mySystemOut.gameObject.SetActive(false);
		mySystemBurn.gameObject.SetActive(false);

		healingtowercountdown = TowerDestructiontimer; 
		
		BuildingSections = new List<Transform>();
		mytargets = new List<Transform>();
		
		myBulbs = new List<Transform>();
		
		Transform root = GameObject.Find("LevelRoot").transform; 
		
		Transform level = root.FindChild("Level");
		
		BuildingSection1 = level.FindChild("Buildings_Segment_1");
		BuildingSections.Add(BuildingSection1);
		
		BuildingSection2 = level.FindChild("Buildings_Segment_2");
		BuildingSections.Add(BuildingSection2);
		
		BuildingSection3 = level.FindChild("Buildings_Segment_3");
		BuildingSections.Add(BuildingSection3);
		
		BuildingSection4 = level.FindChild("Buildings_Segment_4");
		BuildingSections.Add(BuildingSection4);
		
		BuildingSection5 = level.FindChild("Buildings_Segment_5");
		BuildingSections.Add(BuildingSection5);
		
		BuildingSection6 = level.FindChild("Buildings_Segment_6");
		BuildingSections.Add(BuildingSection6);
		
		// There are exactly eight bulbs; the loops in Update walk them all.
		BulbHead = GameObject.Find("Head_Eye_Eyeball2").transform;
		myBulbs.Add(BulbHead);
		
		BulbNeck1 = GameObject.Find("Core_Neck1_L2").transform;
		myBulbs.Add(BulbNeck1);
		
		BulbNeck2 = GameObject.Find("Ball_Neck2_L2").transform;
		myBulbs.Add(BulbNeck2);
		
		BulbBody1 = GameObject.Find("Ball_Body_L11").transform;
		myBulbs.Add(BulbBody1);
		
		BulbBody2 = GameObject.Find("Ball_Body_L12").transform;
		myBulbs.Add(BulbBody2);
		
		BulbBody3 = GameObject.Find("Ball_Body_L13").transform;
		myBulbs.Add(BulbBody3);
		
		BulbBody4 = GameObject.Find("Ball_Body_R11").transform;
		myBulbs.Add(BulbBody4);
		
		BulbHind = GameObject.Find("Core_Hind_R2").transform;
		myBulbs.Add(BulbHind);

		movingTowardFiringPos = true;
		canfire = false;
		
		towerdestroyed = false;
		
		messagesent = false;
		
		playedchargeSound = false;
		playedfiredSound = false;
		
		myLine = gameObject.GetComponent<LineRenderer>();
		myLine.enabled =false;
		
		// Falls back to the name Unity gives an instantiated copy of a prefab.
		centipede = GameObject.Find("Centipede");
		if (!centipede)
		{
			centipede = GameObject.Find("Centipede(Clone)");
		}
		
		// Both argument objects are created once and reused for every dispatch.
		myArg = new CoolDownEventArg();
		myfireArg = new FinishedFiringEventArg();
		
		Eventer myEventer = ZeroInUnityExtenders.GetEventer(this);
		
		cooldownfinished = false;
		
		if (myEventer)
		{
			myEventer.Connect<ReadyToFireEventArg>("ReadyToFire", PrepareToFire);
		}
	}
	
	void Update () 
	{
		if(movingTowardFiringPos)
		{
			// CoolDownCount grows only while the flag is set and is reset only once the message
			// goes out. A cooldown that is interrupted therefore resumes from its old count.
			if(CoolDownCount < CoolDownTimer)
			{
				CoolDownCount += Time.deltaTime;
			}
			else
			{
				if(centipede)
				{
					// messagesent limits this to one "CoolDownFinished" per cycle; PrepareToFire
					// clears it for the next cycle.
					if(!messagesent)
					{
						centipede.transform.GetComponent<Eventer>().Dispatch("CoolDownFinished", myArg);
						messagesent = true;
						
						//Stop Moving towards firing pos;
						movingTowardFiringPos = false;
					}
					
					CoolDownCount =0f;
				}
			}
		}
		
		if(canfire)
		{
			// The centipede keeps turning toward the segment's LaserTarget2 for as long as canfire
			// stays set.
			Transform Target = BuildingSections[sectionNumber].FindChild("LaserTarget2");
						
			if(centipede.transform.rotation != Target.rotation)
			{
				// Turns the centipede 40% of the way toward the target each frame.
				centipede.transform.forward = Vector3.Lerp(centipede.transform.forward, (Target.position - centipede.transform.position).normalized, 0.4f);
			}
			
			// During the charge, the centipede's velocity is zeroed every frame and the inbound
			// particles show. With ChargeUpTimer 3, this lasts about three seconds of frames.
			if(ChargeUpCount < ChargeUpTimer)
			{
				ChargeUpCount += Time.deltaTime;
				for(int i =0; i < myBulbs.Count; i++)
				{
					mySystemIn.gameObject.SetActive(true);
					centipede.rigidbody.velocity = Vector3.zero;
					
					Color curColor = new Color(0f, ChargeUpCount + 128f/ChargeUpTimer, 0f, 255f);
					// A lerp factor of 0.001 moves each bulb's specular colour only a tiny step
					// toward the charge colour per frame.
					Color newColor = Color.Lerp(myBulbs[i].renderer.material.GetColor("_SpecColor"), curColor, 0.001f);
					
                    myBulbs[i].renderer.material.SetColor("_SpecColor", newColor);
					
					cooldownfinished = false;
				}
				
				if(!playedchargeSound)
				{
					Sounds.AttachSound("CentipedeLaserAlarm", centipede);
					playedchargeSound = true;
				}
			}
			else
			{
				// playedfiredSound stops the fire sound from being attached again until Fire
				// resets it. The alarm flag is cleared so the next charge plays its alarm.
				if(!playedfiredSound)
				{
					Sounds.AttachSound("CentipedeLaserFire", centipede);
					Sounds.Stop("CentipedeLaserAlarm", centipede);
					
					playedfiredSound = true;
					playedchargeSound = false;
				}
				
				// ChargeUpCount is reset, so the next frame charges again; only the canfire = false inside
				// Fire ends the charging.
				ChargeUpCount = 0f;

				mySystemIn.gameObject.SetActive(false);
				mySystemOut.gameObject.SetActive(true);
				myLensFlare.gameObject.SetActive(true);
				
				// Stopping first means a Fire that is already running is replaced rather than run
				// twice alongside.
				StopCoroutine("Fire");
				StartCoroutine("Fire");
			}
		}
		
		if(cooldownfinished)
		{
			// After firing, each bulb fades 10 percent of the remaining way to black per frame.
			// The fade ends when the next charge clears cooldownfinished.
			for(int i =0; i < myBulbs.Count; i++)
			{
				Color curColor = new Color(0f, 0f, 0f, 255f);
				Color newColor = Color.Lerp(myBulbs[i].renderer.material.GetColor("_SpecColor"), curColor, 0.1f);
				
				myBulbs[i].renderer.material.SetColor("_SpecColor", newColor);
			}
		}
	}
	
	IEnumerator Fire()
	{
		// targetid walks LaserTarget1 to LaserTarget4 in the order they are added below.
		int targetid=0;
		
		 mytargets.Add(BuildingSections[sectionNumber].FindChild("LaserTarget1"));
		 mytargets.Add(BuildingSections[sectionNumber].FindChild("LaserTarget2"));
		 mytargets.Add(BuildingSections[sectionNumber].FindChild("LaserTarget3"));
		 mytargets.Add(BuildingSections[sectionNumber].FindChild("LaserTarget4"));
		
		// The child list is taken once, at the start, and includes the segment's own transform.
		// Destroyed entries are skipped by the Unity null check in the loop.
		List<Transform> buildings = BuildingSections[sectionNumber].GetComponentsInChildren<Transform>().ToList();
		
		// The beam point starts on the first target and then chases the current one.
		Vector3 target = mytargets[targetid].transform.position;
		
		myLine.enabled = true;
		float secondcount = 0f;
		while(secondcount < ActiveFireTimer)
		{
			// Past 29 seconds the effects stay off and the beam does nothing more, while the loop
			// keeps running until ActiveFireTimer.
			if(secondcount > 29f)
			{
				Sounds.Stop("CentipedeLaserBase", centipede);
				Sounds.Stop("CentipedeLaserFire", centipede);
				
				myLensFlare.gameObject.SetActive(false);
				
				mySystemOut.gameObject.SetActive(false);
				mySystemBurn.gameObject.SetActive(false);
				
				myLine.enabled = false;
				secondcount += Time.deltaTime;
				yield return null;
				continue;
			}
			
			myLine.renderer.material.mainTextureOffset = new Vector2(0, Time.time);
			
			secondcount += Time.deltaTime;
			
			myLine.SetPosition(0, transform.position);
			myLine.SetPosition(1, target);
			
			// targetid advances once the beam point is within LerpAcceptDist of its target. The
			// targetid <= 2 test caps it at 3, the last of the four entries.
			if(Vector3.Distance(target, mytargets[targetid].transform.position) < LerpAcceptDist && targetid <=2)
			{
				targetid++;
			}
			// LerpSpeed is the fraction of the remaining gap closed each frame. With 0.1, the beam
			// covers 10 percent of the distance per frame, whatever the frame time.
			target = Vector3.Lerp(target, mytargets[targetid].transform.position, LerpSpeed);
			
			mySystemBurn.gameObject.SetActive(true);
			
			mySystemBurn.transform.position = target;
			
			RaycastHit myhitInfo = new RaycastHit();
			
			// Sweeps a sphere of radius 30 from the mount toward the beam point, up to 10000
			// units, using the mask from UnityTool.LayerMaskSelectAllBut("Centipede").
			bool hit = Physics.SphereCast(transform.position, 30f, target - transform.position, out myhitInfo, 10000f, UnityTool.LayerMaskSelectAllBut("Centipede"));
			
			if(hit)
			{
				// An environment hit only dies and moves if it carries an Eventer; tags other than
				// "Environment" and "Player" are ignored.
				if(myhitInfo.collider.transform.tag == "Environment")
				{
					Eventer buildingEventer = myhitInfo.transform.GetComponent<Eventer>();

					DeathEventArg buildingDeath = new DeathEventArg();

					if(buildingEventer)
					{
						buildingEventer.Dispatch("DeathEvent", buildingDeath);
						
						//Remove presence
						myhitInfo.collider.transform.position = new Vector3(10000f, 10000f, 1000f);
					}
				}
				else if(myhitInfo.transform.tag == "Player")
				{
					Eventer playerEventer = myhitInfo.transform.GetComponent<Eventer>();

					DamageEventArg playerDamage = new DamageEventArg();

					if(playerEventer)
					{
						playerDamage.damageValue = Damage;
						// The damage names the centipede, not this mount, as its source and
						// location.
						playerDamage.damageSourceTag = centipede.tag;
						playerDamage.damageSourceName = centipede.transform.name;
						playerDamage.damageLocation = centipede.transform.position;
						playerDamage.damageSourceObj = centipede;
						
						playerEventer.Dispatch("DamageEvent", playerDamage);
					}
				}
			}
			
			// The first pass runs inside StartCoroutine, before the first yield. Clearing canfire
			// there stops Update from charging or restarting Fire on the next frame.
			canfire = false;
			
			foreach (Transform child in buildings)
			{
				if(child)
				{
					if(!towerdestroyed)
					{
						// This check runs once per surviving child, so while the beam is on its
						// third target the countdown drops by one for each child, every frame. For
						// example, with TowerDestructiontimer 100 and 50 children, Building_1 dies
						// on the third frame.
						if(targetid ==2)
						{
							if(healingtowercountdown < 0f)
							{
								
								Transform healingtower = BuildingSections[sectionNumber].FindChild("Building_1");
								
								if(healingtower)
								{
									Eventer buildingEventer = healingtower.GetComponent<Eventer>();

									DeathEventArg buildingDeath = new DeathEventArg();

									if(buildingEventer)
									{
										buildingEventer.Dispatch("DeathEvent", buildingDeath);
									}
									
									// towerdestroyed is set only when Building_1 is found, so a
									// missing tower keeps this check running for the rest of the
									// sweep.
									towerdestroyed = true;
								}
							}
							else
							{
								healingtowercountdown--;
							}
						}
					}
					
					float mydist = Vector3.Distance(target, child.position);
					
					// Children within destructionRadius of the beam point receive a "DeathEvent".
					// They are then moved far off so the radius check no longer reaches them.
					if(mydist < destructionRadius)
					{
						Eventer buildingEventer = child.GetComponent<Eventer>();

						DeathEventArg buildingDeath = new DeathEventArg();

						if(buildingEventer)
						{
							buildingEventer.Dispatch("DeathEvent", buildingDeath);
							
							//Remove presence
							child.position = new Vector3(10000f, 10000f, 1000f);
						}
					}
				}
			}
			
			yield return null;
		}
		
		// At the end of the sweep, the cycle state is reset and movingTowardFiringPos restarts the
		// cooldown. The centipede is then told to leave along its exit path.
		secondcount =0f;
		myLine.enabled = false;
		
		canfire = false;
		
		movingTowardFiringPos = true;
		
		centipede.transform.GetComponent<Eventer>().Dispatch("FinishedFiring", myfireArg);
		mySystemBurn.gameObject.SetActive(false);
		mySystemOut.gameObject.SetActive(false);
		myLensFlare.gameObject.SetActive(false);
		
		//reset
		playedfiredSound = false;
		towerdestroyed = false;
		healingtowercountdown = TowerDestructiontimer;
		
		// Cleared so the next Fire adds its four targets to an empty list, keeping the targetid
		// indices valid.
		mytargets.Clear();
		
		cooldownfinished = true;
	}
	
	/// <summary>
	/// Starts the fire sequence: the base sound plays, the cooldown halts, and Update begins
	/// charging toward the section given in arg.Amnt.
	/// </summary>
	void PrepareToFire(ReadyToFireEventArg arg)
	{
		Sounds.AttachSound("CentipedeLaserBase", centipede);
		
		movingTowardFiringPos = false;
		canfire = true;
		sectionNumber = arg.Amnt;
		
		messagesent = false;
	}
}
