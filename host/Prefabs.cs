// The prefabs and blank art that Resources.Load asks for, made in code as the editor's prefab files would hold them:
// a theme per level and quality, the traffic controller with its AI cars, each car and its `_low` variant, tire models,
// decals, car pictures, engine sounds and the crash particle. Nothing is drawn, so a mesh is a renderer with a material.
using UnityEngine;

public static class Prefabs
{
	public static readonly string[] levels = { "village", "desert", "city", "winter" };
	// The folders the car data (Cars.cs) names: "lowpoly" is the race tire (with a model_low), decal "0" is none.
	public static readonly string[] tires = { "lowpoly", "stock", "sport", "chrome" };
	public static readonly string[] decals = { "stripes", "flames" };
	public const int engineSounds = 10;

	// The parts the car prefabs share.
	private static GameObject muzzle, skid, flare;

	public static void register()
	{
		foreach (string level in levels)
		{
			EngineHost.RegisterResource("Theme/" + level, theme(level, level, 8, 30f));
			EngineHost.RegisterResource("Theme/" + level + "Low", theme(level + "Low", level, 5, 48f));
		}
		EngineHost.RegisterResource("General/TrafficControllerLow", traffic());
		muzzle = particle(part("muzzle", null).gameObject, 0.3f);
		muzzle.AddComponent<ParticleSortingLayer>().renderQueue = 3100;
		skid = particle(Build.node("skid"), 0.5f);
		skid.AddComponent<TrailRenderer>().enabled = false;
		EngineHost.Asset(muzzle);
		EngineHost.Asset(skid);
		flare = EngineHost.Asset(part("flare", null, off: true).gameObject);
		foreach (string model in Cars.models)
		{
			EngineHost.RegisterResource("Cars/" + model, car(model, false));
			EngineHost.RegisterResource("Cars/" + model + "_low", car(model, true));
			EngineHost.RegisterResource("Car Pictures/" + model, new Texture2D(1, 1) { name = model });
		}
		foreach (string tire in tires)
		{
			EngineHost.RegisterResource("Tires/" + tire + "/model", part("tire_" + tire, null).gameObject);
			EngineHost.RegisterResource("Tires/" + tire + "/model_low", part("tire_" + tire + "_low", null).gameObject);
		}
		foreach (string decal in decals)
		{
			EngineHost.RegisterResource("Decals/" + decal + "/decal", new Texture2D(1, 1) { name = "decal" + decal });
		}
		for (int i = 0; i < engineSounds; i++)
		{
			EngineHost.RegisterResource("Sounds/Car/engine_" + i, Build.clip("engine_" + i, 3f));
		}
		GameObject crash = particle(Build.node("crashParticle"), 1.5f);
		particle(Build.node("sparks", crash.transform), 0.8f);
		particle(Build.node("smoke", crash.transform), 2f);
		EngineHost.RegisterResource("Particles/crashParticle", crash);
	}

	// A modelled part: its own renderer with a material of that shader.
	private static MeshRenderer part(string name, Transform parent, Vector3 position = default(Vector3), string shader = "Mobile/Diffuse", bool off = false)
	{
		GameObject go = Build.node(name, parent);
		go.transform.localPosition = position;
		go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name };
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = new Material(Shader.Find(shader)) { name = name };
		renderer.enabled = !off;
		return renderer;
	}

	private static GameObject particle(GameObject go, float duration)
	{
		ParticleSystem particles = go.AddComponent<ParticleSystem>();
		particles.duration = duration;
		particles.playOnAwake = false;
		return go;
	}

	private static Transform point(string name, Transform parent, Vector3 position)
	{
		Transform t = Build.node(name, parent).transform;
		t.localPosition = position;
		return t;
	}

	// The road pieces laid end to end from one piece behind the start, one of them an underpass; the light and dark zones
	// the light probes move to.
	private static GameObject theme(string name, string level, int pieces, float length)
	{
		GameObject root = Build.node(name);
		LevelController theme = root.AddComponent<LevelController>();
		theme.enabled = false;
		theme.skyboxTexture = new Texture2D(1, 1) { name = "sky_" + level };
		theme.lightZoneTransform = point("lightZone", root.transform, new Vector3(0f, 6f, 0f));
		theme.darkZoneTransform = point("darkZone", root.transform, new Vector3(0f, -6f, 0f));
		theme.lightTint = level == "desert" ? new Color(1f, 0.95f, 0.85f) : level == "winter" ? new Color(0.85f, 0.9f, 1f) : level == "city" ? new Color(0.92f, 0.92f, 0.95f) : Color.white;
		theme.roadPieceLength = length;
		theme.roadPieces = new Road[pieces];
		for (int i = 0; i < pieces; i++)
		{
			MeshRenderer road = part("road" + i, root.transform, new Vector3(0f, 0f, (i - 1) * length));
			part("roadside", road.transform, new Vector3(0f, 0f, length / 2f));
			theme.roadPieces[i] = road.gameObject.AddComponent<Road>();
		}
		// An underpass on the fourth piece: dark from its start to its end.
		point("darkStart", theme.roadPieces[3].transform, Vector3.zero).gameObject.AddComponent<BaseTrigger>().triggerType = TriggerType.DARK_ZONE;
		point("darkEnd", theme.roadPieces[3].transform, new Vector3(0f, 0f, length)).gameObject.AddComponent<BaseTrigger>().triggerType = TriggerType.LIGHT_ZONE;
		return root;
	}

	// Lanes 0..3 on a 14 wide road; the traffic: two cars, a van and a truck that keeps its lane. Each is narrow enough
	// to pass a car on the middle line (where the player starts) without touching it.
	private static GameObject traffic()
	{
		GameObject root = Build.node("TrafficControllerLow");
		TrafficController traffic = root.AddComponent<TrafficController>();
		traffic.enabled = false;
		traffic.lanePositions = new[] { -5.25f, -1.75f, 1.75f, 5.25f };
		traffic.maxAICount = 10;
		traffic.carPrefabs = new[]
		{
			aiCar("ai_sedan", 0.8f, 2.2f, true, AudioType.HORN),
			aiCar("ai_hatchback", 0.78f, 1.9f, true, AudioType.HORN),
			aiCar("ai_van", 0.81f, 2.6f, true, AudioType.HORN),
			aiCar("ai_truck", 0.82f, 4.6f, false, AudioType.HORN)
		};
		return root;
	}

	private static GameObject aiCar(string name, float halfWidth, float halfLength, bool canSwitchLane, AudioType horn)
	{
		MeshRenderer body = part(name, null, default(Vector3), "Mobile/VertexLit");
		Transform t = body.transform;
		AIController ai = body.gameObject.AddComponent<AIController>();
		ai.halfWidth = halfWidth;
		ai.halfLength = halfLength;
		ai.canSwitchLane = canSwitchLane;
		ai.hornType = horn;
		ai.renderers = new[] { body, part("windows", t), part("wheels", t) };
		ai.blinkerLeft = part("blinker_left", t, new Vector3(-halfWidth, 0.7f, -halfLength), off: true);
		ai.blinkerRight = part("blinker_right", t, new Vector3(halfWidth, 0.7f, -halfLength), off: true);
		ai.stopsLeft = part("stop_left", t, new Vector3(-halfWidth + 0.2f, 0.8f, -halfLength), off: true);
		ai.stopsRight = part("stop_right", t, new Vector3(halfWidth - 0.2f, 0.8f, -halfLength), off: true);
		ai.shadowTransform = part("shadow", t, new Vector3(0.15f, 0.01f, 0f)).transform;
		ai.lightProbeAnchor = point("lightProbeAnchor", t, Vector3.zero);
		return EngineHost.Asset(body.gameObject);   // once every part is in: it marks the hierarchy
	}

	// Each model's half width and length, and the hood camera's offsets.
	private static float[] size(string model)
	{
		switch (model)
		{
			case "golf_r4": return new[] { 0.85f, 2.1f, 0.3f, 0.15f };
			case "viper_gts": return new[] { 0.92f, 2.25f, 0.1f, 0f };
			case "audi_r8": return new[] { 0.93f, 2.2f, 0.2f, 0f };
			default: return new[] { 0.9f, 2.4f, 0.3f, 0.1f };
		}
	}

	private static GameObject car(string model, bool low)
	{
		float[] dimensions = size(model);
		float w = dimensions[0], l = dimensions[1];
		MeshRenderer body = part(low ? model + "_low" : model, null, default(Vector3), "Custom/CarBody");
		Transform t = body.transform;
		CarController car = body.gameObject.AddComponent<CarController>();
		car.model = model;
		car.bodyShader = Shader.Find("Custom/CarBody");
		car.bodyWithDecalShader = Shader.Find("Custom/CarBodyDecal");
		car.halfWidth = w;
		car.halfLength = l;
		car.cameraOffsetZ = dimensions[2];
		car.cameraOffsetY = dimensions[3];
		car.tireContainers = new[]
		{
			point("tire_front_left", t, new Vector3(-w + 0.15f, 0.313f, l - 0.7f)),
			point("tire_front_right", t, new Vector3(w - 0.15f, 0.313f, l - 0.7f)),
			point("tire_back_left", t, new Vector3(-w + 0.15f, 0.313f, -l + 0.7f)),
			point("tire_back_right", t, new Vector3(w - 0.15f, 0.313f, -l + 0.7f))
		};
		car.tires = new Transform[4];
		car.lightProbeAnchor = point("lightProbeAnchor", t, Vector3.zero);
		car.muzzleContainers = low ? new[] { point("exhaust", t, new Vector3(0.4f, 0.3f, -l)) }
			: new[] { point("exhaust_left", t, new Vector3(-0.4f, 0.3f, -l)), point("exhaust_right", t, new Vector3(0.4f, 0.3f, -l)) };
		car.muzzlePrefab = muzzle;
		MeshRenderer plate = part("plate", t, new Vector3(0f, 0.45f, -l - 0.02f), "Custom/Plate");
		plate.gameObject.AddComponent<MeshCollider>();
		plate.gameObject.AddComponent<PlateCollider>();
		car.plateTransform = plate.transform;
		car.shadowGameTransform = part("shadow_game", t, new Vector3(0.1f, 0.01f, 0f)).transform;
		car.shadowGarageTransform = part("shadow_garage", t, new Vector3(0f, 0.01f, 0f)).transform;
		car.stopsRenderer = part("stop_middle", t, new Vector3(0f, 0.9f, -l), "Custom/Stops");
		part("stop_left", t, new Vector3(-w + 0.2f, 0.75f, -l)).sharedMaterial = car.stopsRenderer.sharedMaterial;
		part("stop_right", t, new Vector3(w - 0.2f, 0.75f, -l)).sharedMaterial = car.stopsRenderer.sharedMaterial;
		part("windows", t, new Vector3(0f, 1f, 0f));
		if (!low)
		{
			part("light_ground", t, new Vector3(0f, 0.01f, l + 1f));
			part("far_lights", t, new Vector3(0f, 0.6f, l));
		}
		car.skidMark = skid;
		GameFlareController flares = body.gameObject.AddComponent<GameFlareController>();
		flares.flarePrefab = flare;
		flares.flares = new[]
		{
			new GameStopFlare { container = point("flare_left", t, new Vector3(-w + 0.2f, 0.75f, -l - 0.05f)) },
			new GameStopFlare { container = point("flare_right", t, new Vector3(w - 0.2f, 0.75f, -l - 0.05f)) }
		};
		return body.gameObject;
	}
}
