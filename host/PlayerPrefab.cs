// The fighter prefabs of the characters bundle and the item models of the items bundle.
using UnityEngine;
using static Host.Wiring;

namespace Host
{
	public static class PlayerPrefab
	{
		public static GameObject Build(CHARACTER skin)
		{
			GameObject go = Obj("_PlayerPrefab" + (int)skin);
			go.layer = Utils.PLAYER_LAYER;
			go.AddComponent<PhotonView>();
			CharacterController cc = go.AddComponent<CharacterController>();
			// With the default height of 2, a centre at y 1 puts the bottom of the capsule at the
			// prefab's origin.
			cc.center = new Vector3(0, 1, 0);
			go.AddComponent<Animator>();
			go.AddComponent<AudioSource>();
			go.AddComponent<NavMeshAgent>();
			go.AddComponent<Character>().type = skin;
			go.AddComponent<CharacterMotor>();
			go.AddComponent<MonoPlayer>();
			go.AddComponent<MonoAiController>();
			go.AddComponent<MonoKeyboardController>();
			go.AddComponent<MonoTouchController>();
			RagdollParts ragdoll = go.AddComponent<RagdollParts>();
			ragdoll.root = go.transform;
			// The legs are left at the root's origin; only the head and hands are placed below.
			ragdoll.head = Obj("Head", go.transform).transform;
			ragdoll.leftHand = Obj("LeftHand", go.transform).transform;
			ragdoll.rightHand = Obj("RightHand", go.transform).transform;
			ragdoll.leftLeg = Obj("LeftLeg", go.transform).transform;
			ragdoll.rightLeg = Obj("RightLeg", go.transform).transform;
			// Hilts are children of the head and hands, so they follow those parts.
			ragdoll.headHilt = Obj("HeadHilt", ragdoll.head).transform;
			ragdoll.leftHandWeaponHilt = Obj("LeftHilt", ragdoll.leftHand).transform;
			ragdoll.rightHandWeaponHilt = Obj("RightHilt", ragdoll.rightHand).transform;
			ragdoll.head.localPosition = new Vector3(0, 1.7f, 0);
			ragdoll.leftHand.localPosition = new Vector3(-0.4f, 1.2f, 0.2f);
			ragdoll.rightHand.localPosition = new Vector3(0.4f, 1.2f, 0.2f);
			// Sensors sit 1.2 from the body axis at height 1. With a radius of 0.4, each sphere
			// spans 0.8 to 1.6 out.
			Sensor(go.transform, CHARACTER_SENSOR.FORWARD, new Vector3(0, 1, 1.2f));
			Sensor(go.transform, CHARACTER_SENSOR.BACKWARD, new Vector3(0, 1, -1.2f));
			Sensor(go.transform, CHARACTER_SENSOR.LEFT, new Vector3(-1.2f, 1, 0));
			Sensor(go.transform, CHARACTER_SENSOR.RIGHT, new Vector3(1.2f, 1, 0));
			return Prefab(go);
		}

		static void Sensor(Transform parent, CHARACTER_SENSOR type, Vector3 at)
		{
			GameObject s = Obj("Sensor" + type, parent);
			s.layer = Utils.DEFAULT_IGNORE_RAYCAST;
			s.transform.localPosition = at;
			SphereCollider c = s.AddComponent<SphereCollider>();
			c.isTrigger = true;
			c.radius = 0.4f;
			s.AddComponent<MonoAiSensor>().type = type;
		}

		/// <summary>A half of a broken shield: it flies off and fades out.</summary>
		static Transform ShieldPart(string name)
		{
			GameObject part = Obj(name);
			part.AddComponent<MeshRenderer>();
			part.AddComponent<Rigidbody>();
			part.AddComponent<AutoFadeOut>();
			return Prefab(part).transform;
		}

		/// <summary>The model of one item: its BaseUserItem and the trigger (BodyPart) that finds hits.</summary>
		public static Transform ItemModel(int id)
		{
			GameObject go = Obj("ItemModel" + id);
			// Shields go on the shield layer and every other item on the body-part layer.
			go.layer = Utils.IsShield(id) ? Utils.SHIELD_LAYER : Utils.BODY_PART_LAYER;
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			// A non-shield box is 1.2 long and centred at z 0.6, so it runs from the model's
			// origin to 1.2 ahead of it. Shields get a flat box centred on the origin.
			box.size = Utils.IsShield(id) ? new Vector3(0.6f, 0.8f, 0.2f) : new Vector3(0.15f, 0.15f, 1.2f);
			box.center = Utils.IsShield(id) ? Vector3.zero : new Vector3(0, 0, 0.6f);
			BaseUserItem item = go.AddComponent<BaseUserItem>();
			item.DBid = id;
			go.AddComponent<BodyPart>();
			if (id == (int)ITEM_ID.ARCHERY)
				Obj("Arrow", go.transform, false).AddComponent<ArcheryArrow>();
			if (Utils.IsShield(id))
			{
				GameObject glow = Obj("Glow", go.transform, false);
				go.AddComponent<ShieldEffect>().effect = glow;
				// Each shield builds its own pair of break-off prefabs.
				item.breakedShieldPart1 = ShieldPart("ShieldPart1");
				item.breakedShieldPart2 = ShieldPart("ShieldPart2");
			}
			return Prefab(go).transform;
		}
	}
}
