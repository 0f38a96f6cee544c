// Scene 3 (TrenchScene): the trench's own objects, built after what every game scene holds (GameScenes.cs). The four
// trench sections (the manager copies section 0 into the other three) and the roll-in section; the managers of the
// cannons, the obstacles and Darth Vader's obstacles with their prefabs; the Han Solo turret's manager, its surface
// cannons and the three Y-wing escorts; the surface cannons' emitter; Darth Vader's manager, lasers and cockpit; the
// exhaust port and the back wall; the TIE fighters' manager and the arcade manager. Art is blank. Sizes are in the
// trench's units as the scripts use them: floor at y -14, surface at 17 (surface cannons stand at 16.9), walls at
// x -20 and 20, a section 120 long before the manager scales it to the set length (209 = 120 x 1.75).
using UnityEngine;

namespace Example {
	public static partial class Scenes {
		const float TrenchFloorY = -14, TrenchSurfaceY = 17, TrenchHalfWidth = 20, TrenchSectionLength = 120;

		static partial void BuildTrench() {
			GameObject ship = GameObject.Find("Xwing");
			XWingFlightControls xfc = ship.GetComponent<XWingFlightControls>();
			Camera cam = Camera.main;

			// The trench: sections 0 to 3 (4 to 6 are copied from 0 by the manager) and the one the ship rolls in on.
			GameObject trench = Obj("Trench");
			TrenchManager tm = Add<TrenchManager>(Obj("TrenchManager"));
			tm.mainCamera = cam;
			tm.PlayerXwing = ship;
			tm.LaserManager = GameObject.Find("LaserManager");
			tm.trenchContainer_0 = TrenchSection("trenchContainer_0", trench, 0);
			tm.trenchContainer_1 = TrenchSection("trenchContainer_1", trench, 1);
			tm.trenchContainer_2 = TrenchSection("trenchContainer_2", trench, 2);
			tm.trenchContainer_3 = TrenchSection("trenchContainer_3", trench, 3);
			tm.trenchContainer_deathRollin = TrenchSection("trenchContainer_deathRollin", trench, -1);

			// Prefabs: the floor cannon (also the Han Solo level's surface cannon, with its wreck) and the obstacles.
			GameObject wreck = Engine.MakePrefab(GameModel("SurfaceCannonDestroyed", null, Vector3.zero, new Vector3(4, 3, 4)));
			wreck.tag = "SurfaceCannonDestroyed";
			Add<SurfaceCannonDestroyed>(wreck);
			Add<DetonatorSound>(Obj("DetonatorSound", wreck));
			GameObject floorCannon = TrenchCannon(wreck);
			GameObject[] obstacles = new GameObject[16];
			for (int i = 0; i < obstacles.Length; i++) obstacles[i] = TrenchObstacle(i);

			CannonsManager cm = Add<CannonsManager>(Obj("CannonsManager"));
			cm.xwing = ship;
			cm.floorCannon = floorCannon;
			cm.obstacle_0 = obstacles[0];
			cm.obstacle_1 = obstacles[1];
			cm.obstacle_2 = obstacles[2];
			cm.obstacle_3 = obstacles[3];
			cm.obstacle_4 = obstacles[4];
			cm.obstacle_5 = obstacles[5];
			cm.obstacle_6 = obstacles[6];

			ObstaclesManager om = Add<ObstaclesManager>(Obj("ObstaclesManager"));
			om.xwing = ship;
			om.floorCannon = floorCannon;
			DarthObstaclesManager dom = Add<DarthObstaclesManager>(Obj("DarthObstaclesManager"));
			dom.xwing = ship;
			dom.floorCannon = floorCannon;
			for (int i = 0; i < obstacles.Length; i++) {
				typeof(ObstaclesManager).GetField("obs" + i).SetValue(om, obstacles[i]);
				typeof(DarthObstaclesManager).GetField("obs" + i).SetValue(dom, obstacles[i]);
			}

			// The surface cannons' emitter: a trigger box kept ahead of the ship (or of the Falcon) that meets the cannons
			// as they come; the cannon met fires through the emitter. Its layer keeps the player's shots through it.
			GameObject cannonsEmitter = Obj("SurfaceCannonsEmitter");
			cannonsEmitter.layer = 2;
			cannonsEmitter.transform.position = new Vector3(0, -1.632961f, 100);
			Rigidbody emitterBody = Add<Rigidbody>(cannonsEmitter);
			emitterBody.useGravity = false;
			emitterBody.isKinematic = true;
			BoxCollider reach = Add<BoxCollider>(cannonsEmitter);
			reach.isTrigger = true;
			reach.center = new Vector3(0, -7, 0);
			reach.size = new Vector3(300, 10, 20);
			SurfaceCannonEmitterController scec = Add<SurfaceCannonEmitterController>(cannonsEmitter);
			scec.xwing = ship;
			scec.emitter = GameEmitter("Cannons", cannonsEmitter, Vector3.zero, 600, GameMaterial("laser_cannon"));
			xfc.surfaceCannonContainer = cannonsEmitter;

			// Laser towers on the surface far ahead, firing into the sky.
			GameObject towers = GameModel("LaserTowers", null, new Vector3(60, TrenchSurfaceY, 1000), new Vector3(6, 40, 6));
			GameObject towerGun = Obj("TowerCannon", towers);
			towerGun.transform.localPosition = new Vector3(0, 20, 0);
			ParticleEmitter towerEmitter = Add<ParticleEmitter>(towerGun);
			towerEmitter.emit = false;
			towerEmitter.minEmission = towerEmitter.maxEmission = 2;
			towerEmitter.minEnergy = towerEmitter.maxEnergy = 2;
			towerEmitter.localVelocity = new Vector3(0, 400, 0);
			Add<ParticleRenderer>(towerGun).sharedMaterial = GameMaterial("laser_tower");
			Add<TowerCannons>(towers).emitter = towerEmitter;
			xfc.laserContainer = towers;

			// Han Solo's turret: the manager spawning surface cannons, the three Y-wings flying escort with the Falcon
			// (hidden until the turret section shows them), their panel and the "defend the Y-wings" notice.
			Add<HanSoloGameManager>(Obj("HanSoloGameManager")).floorCannon = floorCannon;
			Add<YWingManager>(Obj("YWingManager"));
			Add<YWingDisplay>(Obj("YWingDisplay")).defendTexture = Tex("defendYWings");
			GameObject ywings = Obj("YWingContainer", xfc.falconPrefab);
			ywings.transform.localPosition = new Vector3(0, 0, 250);
			foreach (var (name, x) in new[] { ("Left_Y-WingPrefab", -45f), ("Middle_Y-WingPrefab", 0f), ("Right_Y-WingPrefab", 45f) }) {
				GameObject ywing = GameModel(name, ywings, new Vector3(x, 0, 0), new Vector3(6, 2, 12));
				ywing.GetComponent<MeshRenderer>().enabled = false;
				BoxCollider box = Add<BoxCollider>(ywing);
				box.size = new Vector3(6, 2, 12);
				box.isTrigger = true;
				Add<YWing>(ywing);
			}
			xfc.yWingContainer = ywings;

			// Darth Vader: his cockpit in front of the camera (dashboard with the crosshair's material), his two lasers
			// flashing past the ship, his manager and the cockpit's script with the tip and crosshair images.
			GameObject darthDash = GameModel("Cockpit_Darth_Chase", Obj("Cockpit_Darth_Chase_Prefab", cam.gameObject), new Vector3(0, -0.3f, 0.5f), new Vector3(1, 0.5f, 0.2f));
			darthDash.GetComponent<MeshRenderer>().sharedMaterials = new Material[] { GameMaterial("cockpit_darth_chase"), GameMaterial("cockpit_darth-crosshairs") };
			DarthVaderManager dvm = Add<DarthVaderManager>(Obj("DarthVaderManager"));
			dvm.xwing = ship;
			dvm.mainCamera = cam;
			dvm.leftLaser = DarthLaser("DarthLaserLeft", cam, -3);
			dvm.rightLaser = DarthLaser("DarthLaserRight", cam, 3);
			GameObject darthCockpitObj = Obj("DarthCockpit");
			DarthCockpit darthCockpit = Add<DarthCockpit>(darthCockpitObj);
			darthCockpit.mainCamera = cam;
			darthCockpit.tieExplosion_1 = GameSound("tieExplosion_1", darthCockpitObj, "TieExplosion_1");
			darthCockpit.darthTip = Tex("darthTip");
			darthCockpit.crosshair_normal = Tex("darth_crosshair_normal");
			darthCockpit.crosshair_targeted = Tex("darth_crosshair_targeted");

			// The exhaust port in front of the back wall that closes the trench; the manager carries both to the end of
			// the last exhaust port section, and keeps them ten lengths behind the start until then.
			GameObject portManager = Obj("ExhaustPortManager");
			portManager.transform.position = new Vector3(0, 0, -2090);
			ExhaustPortManager epm = Add<ExhaustPortManager>(portManager);
			GameObject port = GameModel("ExhaustPortTraditional", portManager, Vector3.zero, new Vector3(1.5f, 2, 2));
			port.transform.localScale = new Vector3(6, 6, 6);
			ExhaustPort exhaustPort = Add<ExhaustPort>(port);
			exhaustPort.boxCollider = Add<BoxCollider>(port);
			exhaustPort.boxCollider.isTrigger = true;
			epm.exhaustPort = port;
			Vector3 wallSize = new Vector3(TrenchHalfWidth * 2, TrenchSurfaceY - TrenchFloorY, 10);
			GameObject wall = GameModel("BackWall", portManager, new Vector3(0, (TrenchSurfaceY + TrenchFloorY) * 0.5f, wallSize.z * 0.5f), wallSize);
			BoxCollider wallBox = Add<BoxCollider>(wall);
			wallBox.size = wallSize;
			wallBox.isTrigger = true;
			Add<BackWall>(wall);

			// The TIE fighters of the Han Solo level.
			GameObject helmet = GameHelmet();
			TieFlightManager tfm = Add<TieFlightManager>(Obj("TieFlightManager"));
			tfm.tieFighter = GameTie("tieFighter", helmet);
			tfm.darthTieFighter = GameTie("DarthTieFighter", helmet);
			tfm.mainCamera = cam;
			tfm.tieCount = 5;
			tfm.quantity = 12;
			tfm.fieldHeight = 100;
			tfm.debug = false;

			Add<TrenchRunArcadeGameManager>(Obj("TrenchRunArcadeGameManager"));
		}

		/// <summary>A trench section: floor, two walls and the surface pieces on either side (TrenchTop switches their
		/// meshes by distance); n >= 0 places it n lengths down the trench, -1 behind the start.</summary>
		static GameObject TrenchSection(string name, GameObject parent, int n) {
			GameObject s = Obj(name, parent);
			s.transform.localPosition = new Vector3(0, 0, n * TrenchSectionLength * 1.75f);
			if (n >= 0) Add<TrenchContainer>(s);
			float mid = TrenchSectionLength * 0.5f, height = TrenchSurfaceY - TrenchFloorY;
			GameModel("TrenchFloor", s, new Vector3(0, TrenchFloorY - 0.5f, mid), new Vector3(TrenchHalfWidth * 2, 1, TrenchSectionLength));
			GameModel("TrenchWallLeft", s, new Vector3(-TrenchHalfWidth - 0.5f, TrenchFloorY + height * 0.5f, mid), new Vector3(1, height, TrenchSectionLength));
			GameModel("TrenchWallRight", s, new Vector3(TrenchHalfWidth + 0.5f, TrenchFloorY + height * 0.5f, mid), new Vector3(1, height, TrenchSectionLength));
			GameObject topObj = Obj("TrenchTop", s);
			TrenchTop top = Add<TrenchTop>(topObj);
			top.thresholdDistance = 600;
			top.verticalThreshold = 50;
			Vector3 piece = new Vector3(100, 1, mid);
			top.pieceLeftNear = GameModel("TrenchTopLeftNear", topObj, new Vector3(-TrenchHalfWidth - 50, TrenchSurfaceY, mid * 0.5f), piece);
			top.pieceLeftFar = GameModel("TrenchTopLeftFar", topObj, new Vector3(-TrenchHalfWidth - 50, TrenchSurfaceY, mid * 1.5f), piece);
			top.pieceRightNear = GameModel("TrenchTopRightNear", topObj, new Vector3(TrenchHalfWidth + 50, TrenchSurfaceY, mid * 0.5f), piece);
			top.pieceRightFar = GameModel("TrenchTopRightFar", topObj, new Vector3(TrenchHalfWidth + 50, TrenchSurfaceY, mid * 1.5f), piece);
			top.meshLeftNearLOD0 = top.meshLeftFarLOD0 = top.meshRightNearLOD0 = top.meshRightFarLOD0 = TrenchMesh("trenchTop_LOD0", piece);
			top.meshLeftNearLOD1 = top.meshLeftFarLOD1 = top.meshRightNearLOD1 = top.meshRightFarLOD1 = TrenchMesh("trenchTop_LOD1", piece);
			return s;
		}

		static Mesh TrenchMesh(string name, Vector3 size) {
			Mesh mesh = new Mesh();
			mesh.name = name;
			mesh.bounds = new Bounds(Vector3.zero, size);
			return mesh;
		}

		/// <summary>The floor cannon: "CannonsContainer" carries the Cannon and its trigger box (what the ship crashes into,
		/// the lasers' line meets and the surface cannons' emitter touches); its top turns to the target, its light flashes
		/// when it fires.</summary>
		static GameObject TrenchCannon(GameObject wreck) {
			GameObject root = Engine.MakePrefab(Obj("FloorCannon"));
			GameObject body = Obj("CannonsContainer", root);
			BoxCollider box = Add<BoxCollider>(body);
			box.isTrigger = true;
			box.center = new Vector3(0, 7.5f, 0);
			box.size = new Vector3(4, 15, 4);
			GameModel("CannonBase", body, new Vector3(0, 2, 0), new Vector3(4, 4, 4));
			GameObject top = GameModel("CannonTop", body, new Vector3(0, 6, 0), new Vector3(3, 2, 6));
			Cannon cannon = Add<Cannon>(body);
			cannon.top = top;
			cannon.laserLight = Add<Light>(Obj("CannonLight", top));
			cannon.laserLight.color = new Color(0, 1, 0, 1);
			cannon.destroyedCannonPrefab = wreck;
			cannon.destroyedCannonMutedPrefab = wreck;
			return root;
		}

		/// <summary>Obstacle n: a bar across the trench that the ship passes over or under (median: the height that
		/// divides the two ways; lowerIsMore: under is the harder way and scores in full). Its box, a trigger, is on the
		/// child "obstacle_colliders" (the name tells the ship it crashed into an obstacle). Obstacle_2 is the shootable
		/// one: a block from the floor up, its box on itself (the name the lasers' line looks for).</summary>
		static GameObject TrenchObstacle(int n) {
			GameObject root = Engine.MakePrefab(Obj("Obstacle_" + n));
			Obstacle obstacle = Add<Obstacle>(root);
			GameObject colliders = Obj("obstacle_colliders", root);
			obstacle.colliders = colliders;
			float width = TrenchHalfWidth * 2, depth = 6;
			if (n == 2) {
				obstacle.shootable = true;
				obstacle.hitsToDestroy = 4;
				obstacle.median = 4;
				Vector3 size = new Vector3(width, 4 - TrenchFloorY, depth);
				Vector3 center = new Vector3(0, (4 + TrenchFloorY) * 0.5f, 0);
				GameModel("ObstacleBlock", root, center, size);
				BoxCollider box = Add<BoxCollider>(root);
				box.isTrigger = true;
				box.center = center;
				box.size = size;
				return root;
			}
			// Three bar heights in turn: low (under is hard), middle, high (over is hard).
			float[] heights = { -5, 3, 10 };
			float y = heights[n % 3];
			obstacle.median = y;
			obstacle.lowerIsMore = n % 3 == 0;
			obstacle.doubleScore = n == 13 || n == 14;
			Vector3 barSize = new Vector3(width, 4, depth);
			GameModel("ObstacleBar", root, new Vector3(0, y, 0), barSize);
			BoxCollider bar = Add<BoxCollider>(colliders);
			bar.isTrigger = true;
			bar.center = new Vector3(0, y, 0);
			bar.size = barSize;
			return root;
		}

		/// <summary>One of Darth Vader's lasers: a beam beside the camera, shown for a moment as it fires.</summary>
		static GameObject DarthLaser(string name, Camera cam, float x) {
			GameObject laser = GameModel(name, cam.gameObject, new Vector3(x, -1, -10), new Vector3(0.3f, 0.3f, 40));
			Add<DarthLaserControl>(laser).mainCamera = cam;
			return laser;
		}
	}
}
