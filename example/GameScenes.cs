// The game scenes 1 (EscapeDogFight), 2 (SurfaceDogFight) and 3 (TrenchScene): what every game scene holds (the
// engine, managers, HUD, sound, the player's ship with its guns, cockpits and camera), then the dog fight's own
// objects (TIE fighters and their flight manager, the surface plane); scene 3 adds the trench (TrenchScene.cs).
// Models are plain boxes with blank art; the inspector values are the ones the scripts need to fly and fight.
using UnityEngine;

namespace Example {
	public static partial class Scenes {
		static partial void BuildGameScene(int n) {
			GameObject ship = GameCommon(n);
			BuildPhoneObject();
			if (n == 3) BuildTrench();
			else DogFight(n, ship);
		}

		/// <summary>A model part: a blank box mesh with a renderer.</summary>
		static GameObject GameModel(string name, GameObject parent, Vector3 localPosition, Vector3 size) {
			GameObject go = Obj(name, parent);
			go.transform.localPosition = localPosition;
			Mesh mesh = new Mesh();
			mesh.name = name;
			mesh.bounds = new Bounds(Vector3.zero, size);
			Add<MeshFilter>(go).sharedMesh = mesh;
			Add<MeshRenderer>(go).sharedMaterial = GameMaterial(name);
			return go;
		}

		static Material GameMaterial(string name) {
			Material m = new Material(Shader.Find("Diffuse"));
			m.name = name;
			m.mainTexture = Tex(name);
			return m;
		}

		/// <summary>A sound effect source with its clip (sfx/NAME in Resources); it plays only when the scripts say.</summary>
		static AudioSource GameSound(string name, GameObject parent, string clip, bool loop = false) {
			AudioSource s = Add<AudioSource>(Obj(name, parent));
			s.playOnAwake = false;
			s.loop = loop;
			s.clip = Resources.Load("sfx/" + clip) as AudioClip;
			return s;
		}

		/// <summary>A laser emitter: its particles fly along its z and hit colliders (OnParticleCollision).</summary>
		static ParticleEmitter GameEmitter(string name, GameObject parent, Vector3 localPosition, float speed, Material material) {
			GameObject go = Obj(name, parent);
			go.transform.localPosition = localPosition;
			ParticleEmitter e = Add<ParticleEmitter>(go);
			e.emit = false;
			e.localVelocity = new Vector3(0, 0, speed);
			e.minEnergy = e.maxEnergy = 1;
			e.minSize = e.maxSize = 2;
			Add<WorldParticleCollider>(go).sendCollisionMessage = true;
			Add<ParticleRenderer>(go).sharedMaterial = material;
			return e;
		}

		/// <summary>A gun: its beam (renderer) and its light.</summary>
		static LaserControl GameGun(string name, GameObject parent, Vector3 localPosition, GameObject ship, Color color) {
			GameObject gun = GameModel(name, parent, localPosition, new Vector3(0.2f, 0.2f, 20));
			LaserControl lc = Add<LaserControl>(gun);
			lc.xwing = ship;
			GameObject light = Obj(name + "Light", gun);
			lc.laserLight = Add<Light>(light);
			lc.laserLight.color = color;
			return lc;
		}

		static GameObject GameMark(string name, GameObject parent, Vector3 localPosition) {
			GameObject go = Obj(name, parent);
			go.transform.localPosition = localPosition;
			return go;
		}

		/// <summary>What every game scene holds. Returns the player's ship ("Xwing").</summary>
		static GameObject GameCommon(int n) {
			// Camera: tagged MainCamera, with the cockpit dashboards, the cockpit camera and the force field in front of it.
			GameObject camObj = Obj("Main Camera");
			camObj.tag = "MainCamera";
			Camera cam = Add<Camera>(camObj);
			cam.fieldOfView = 40;
			cam.farClipPlane = 8500;
			Add<AudioListener>(camObj);
			Camera cockpitCam = Add<Camera>(Obj("CockpitCamera", camObj));
			cockpitCam.fieldOfView = 55;
			foreach (string cockpit in new string[] { "Cockpit_XWing_Prefab", "Cockpit_Tie_Prefab", "Cockpit_Falcon_Prefab", "Cockpit_FalconTurret_Prefab", "Cockpit_YWing_Prefab" })
				GameModel(cockpit.Replace("_Prefab", ""), Obj(cockpit, camObj), new Vector3(0, -0.3f, 0.5f), new Vector3(1, 0.5f, 0.2f));
			GameObject darthDash = GameModel("Cockpit_Darth", Obj("Cockpit_Darth_Prefab", camObj), new Vector3(0, -0.3f, 0.5f), new Vector3(1, 0.5f, 0.2f));
			darthDash.GetComponent<MeshRenderer>().sharedMaterials = new Material[] { GameMaterial("cockpit_darth"), GameMaterial("cockpit_darth-crosshairs") };

			GameObject forceField = GameModel("ForceField", camObj, new Vector3(0, 0, 2), new Vector3(3, 3, 3));
			AnimatedForce force = Add<AnimatedForce>(forceField);
			force.mat = forceField.GetComponent<MeshRenderer>().sharedMaterial;
			force.clearTex = Tex("force_clear");
			force.mat1 = Tex("force_1");
			force.mat2 = Tex("force_2");
			force.mat3 = Tex("force_3");
			force.mat4 = Tex("force_4");

			GameEngine engine = Add<GameEngine>(Obj("GameEngine"));
			engine.mainCamera = cam;

			SceneManager sceneManager = Add<SceneManager>(Obj("SceneManager"));
			sceneManager.trenchRunTexture = Tex("loading_trenchRun");
			sceneManager.dogFightTexture = Tex("loading_dogFight");
			sceneManager.preloaderTexture = Tex("loading");
			sceneManager.preloaderBarTexture = Tex("loading_bar");
			Add<StateManager>(Obj("StateManager"));

			// The player's ship: XwingContainer > Xwing (body, box, flight controls, ship manager) > models, guns, crosshairs.
			GameObject container = Obj("XwingContainer");
			GameObject ship = Obj("Xwing", container);
			Rigidbody body = Add<Rigidbody>(ship);
			body.useGravity = false;
			// The drag turns the ship's course after its nose (XWingFlightControls.updateVelocity thrusts along the nose
			// only the change of speed), fast enough that slowing down with the nose away from the course stays stable.
			body.drag = 6;
			Add<BoxCollider>(ship).size = new Vector3(8, 3, 8);
			XWingFlightControls xfc = Add<XWingFlightControls>(ship);
			XwingManager xm = Add<XwingManager>(ship);
			xm.cam = cam;

			GameObject xwingModel = GameModel("XWingModel", ship, Vector3.zero, new Vector3(8, 2, 8));
			GameObject engineGlow = GameModel("EngineGlow", xwingModel, new Vector3(0, 0, -4), new Vector3(2, 1, 0.2f));
			GameObject falcon = GameModel("Falcon", ship, Vector3.zero, new Vector3(20, 4, 30));
			Add<BoxCollider>(falcon).size = new Vector3(20, 4, 30);
			GameMark("TopCannon", falcon, new Vector3(0, 3, 0));
			GameMark("BottomCannon", falcon, new Vector3(0, -3, 0));
			GameObject darthModel = GameModel("DarthTieModel", ship, Vector3.zero, new Vector3(8, 8, 6));
			GameObject ywingModel = GameModel("YWingModel", ship, Vector3.zero, new Vector3(6, 2, 12));
			GameObject tieModel = GameModel("TieModel", ship, Vector3.zero, new Vector3(8, 8, 6));
			GameModel("MilleniumFalcon", container, new Vector3(0, -1000, 0), new Vector3(20, 4, 30));
			GameMark("falconTieTarget", ship, new Vector3(0, 0, 600));

			// Guns, their emitter locations and the shared laser emitter, under the laser manager.
			GameObject lasers = Obj("LaserManager", ship);
			LaserManager lm = Add<LaserManager>(lasers);
			lm.xwing = ship;
			lm.greenMaterial = GameMaterial("laser_green");
			lm.redMaterial = GameMaterial("laser_red");
			Color red = new Color(1, 0, 0, 1), green = new Color(0, 1, 0, 1);
			lm.xwing_0 = GameEmitter("xwing_0", lasers, new Vector3(0, 0, 12), 3500, lm.redMaterial);
			lm.TL = GameGun("LaserTL", lasers, new Vector3(-4, 1, 2), ship, red).gameObject;
			lm.TR = GameGun("LaserTR", lasers, new Vector3(4, 1, 2), ship, red).gameObject;
			lm.BL = GameGun("LaserBL", lasers, new Vector3(-4, -1, 2), ship, red).gameObject;
			lm.BR = GameGun("LaserBR", lasers, new Vector3(4, -1, 2), ship, red).gameObject;
			lm.darthBL = GameGun("DarthLaserBL", lasers, new Vector3(-2, -1, 2), ship, green).gameObject;
			lm.darthBR = GameGun("DarthLaserBR", lasers, new Vector3(2, -1, 2), ship, green).gameObject;
			lm.falconTL = GameGun("FalconLaserTL", lasers, new Vector3(-1, 1, 2), ship, red).gameObject;
			lm.falconTR = GameGun("FalconLaserTR", lasers, new Vector3(1, 1, 2), ship, red).gameObject;
			lm.falconBL = GameGun("FalconLaserBL", lasers, new Vector3(-1, -1, 2), ship, red).gameObject;
			lm.falconBR = GameGun("FalconLaserBR", lasers, new Vector3(1, -1, 2), ship, red).gameObject;
			lm.falconCargoL = GameGun("FalconCargoLaserL", lasers, new Vector3(-3, 0, 1), ship, red).gameObject;
			lm.falconCargoR = GameGun("FalconCargoLaserR", lasers, new Vector3(3, 0, 1), ship, red).gameObject;
			// The cargo guns face back (LaserManager turns the emitter 180 degrees from their facing to fire ahead).
			lm.falconCargoL.transform.localEulerAngles = lm.falconCargoR.transform.localEulerAngles = new Vector3(0, 180, 0);
			lm.ywingTL = GameGun("YWingLaserTL", lasers, new Vector3(-1, 1, 6), ship, red).gameObject;
			lm.ywingTR = GameGun("YWingLaserTR", lasers, new Vector3(1, 1, 6), ship, red).gameObject;
			lm.emitterLocationTL = GameMark("EmitterLocationTL", lasers, new Vector3(-4, 1, 2));
			lm.emitterLocationTR = GameMark("EmitterLocationTR", lasers, new Vector3(4, 1, 2));
			lm.emitterLocationBL = GameMark("EmitterLocationBL", lasers, new Vector3(-4, -1, 2));
			lm.emitterLocationBR = GameMark("EmitterLocationBR", lasers, new Vector3(4, -1, 2));
			lm.darthEmitterLocationBL = GameMark("DarthEmitterLocationBL", lasers, new Vector3(-2, -1, 2));
			lm.darthEmitterLocationBR = GameMark("DarthEmitterLocationBR", lasers, new Vector3(2, -1, 2));
			lm.falconEmitterLocationTop = GameMark("FalconEmitterLocationTop", lasers, new Vector3(0, 1, 2));
			lm.falconEmitterLocationBottom = GameMark("FalconEmitterLocationBottom", lasers, new Vector3(0, -1, 2));
			lm.falconCargoEmitterLocationBottom = GameMark("FalconCargoEmitterBottom", lasers, new Vector3(0, -1, 12));
			lm.ywingEmitterLocationTL = GameMark("YWingEmitterLocationTL", lasers, new Vector3(-1, 1, 6));
			lm.ywingEmitterLocationTR = GameMark("YWingEmitterLocationTR", lasers, new Vector3(1, 1, 6));
			GameObject torpedo = Engine.MakePrefab(GameModel("BlueTorpedo", null, Vector3.zero, new Vector3(1, 1, 4)));
			Add<Torpedo>(torpedo);
			lm.blueTorpedo = torpedo;

			GameObject crosshairs = GameModel("Crosshairs", ship, new Vector3(0.04026366f, 0.005076706f, 10.46f), new Vector3(1, 1, 0.01f));
			Material crosshairMaterial = crosshairs.GetComponent<MeshRenderer>().sharedMaterial;
			CrosshairManager crosshairManager = Add<CrosshairManager>(crosshairs);
			crosshairManager.mat = crosshairMaterial;
			crosshairManager.laserCrosshair = Tex("crosshair_laser");
			crosshairManager.torpedoCrosshair = Tex("crosshair_torpedo");
			LeadDetection lead = Add<LeadDetection>(lasers);
			lead.crossHair = crosshairs.transform;
			lead.crossHairMaterial = crosshairMaterial;
			lead.hiLiteTexture = Tex("crosshair_hiLite");
			lead.lowLiteTexture = Tex("crosshair_lowLite");
			lead.darthHiLightTexture = Tex("darth_crosshair_hiLite");
			lead.darthLowLightTexture = Tex("darth_crosshair_lowLite");
			lead.willHitRect = Tex("willHit");

			xfc.mainCamera = cam;
			xfc.xwingPrefab = xwingModel;
			xfc.falconPrefab = falcon;
			xfc.darthPrefab = darthModel;
			xfc.ywingPrefab = ywingModel;
			xfc.tiePrefab = tieModel;
			xfc.engineGlow = engineGlow;
			xfc.xwingLaserManager = lasers;
			xfc.crosshairs = crosshairs;

			// HUD: the quads' manager and camera, the managers drawing the HUD, the pause screen and the displays.
			GameObject quads = Obj("GUIQuadMgr");
			GUIQuadMgr quadMgr = Add<GUIQuadMgr>(quads);
			GUICameras guiCameras = Add<GUICameras>(Obj("GUICameras", quads));
			UIManager ui = Add<UIManager>(Obj("UIManager"));
			ui.gqm = quadMgr;
			ui.pauseButtonSkin = new GUISkin();
			ui.resumeButtonSkin = new GUISkin();
			ui.exitButtonSkin = new GUISkin();
			ui.infoSkin = new GUISkin();
			ui.scoreSkin = new GUISkin();
			ui.dfTimeSkin = new GUISkin();
			ui.dfScoreSkin = new GUISkin();
			ui.trScoreSkin = new GUISkin();
			ui.pauseTexture = Tex("pauseScreen");
			ui.missionLevelCompleteTexture = Tex("missionLevelComplete");
			ui.exhaustPortLevelCompleteTexture = Tex("exhaustPortTip");
			// The pause screen (810 x 540 group): its panel centred, Resume and Exit on the panel's lower edge, the
			// full-screen on/off pair where the script tests its clicks.
			ui.pauseRect = new Rect(228, 112, 354, 315);
			ui.resumeRect = new Rect(285, 380, 111, 26);
			ui.exitRect = new Rect(414, 380, 111, 26);
			ui.fullScreen_btn_set_rect = new Rect(220, 201, 125, 29);
			ScreenInfo screenInfo = Add<ScreenInfo>(Obj("ScreenInfo"));
			screenInfo.guiCamera = guiCameras;
			xfc.screenInfo = screenInfo;
			Add<ScoreManager>(Obj("ScoreManager"));
			Add<ScoreDisplay>(Obj("ScoreDisplay"));
			Add<LivesDisplay>(Obj("LivesDisplay"));
			Add<ShieldsDisplay>(Obj("ShieldsDisplay"));
			Add<GameOverDisplay>(Obj("GameOverDisplay"));
			Add<XwingCockpit>(Obj("XwingCockpit"));
			Add<ControlsDisplay>(Obj("ControlsDisplay")).texture = Tex("controls");
			Radar radar = Add<Radar>(Obj("Radar"));
			radar.mainCamera = cam;
			radar.greenRadar = Tex("radar_green");
			radar.redRadar = Tex("radar_red");

			// Explosions: the bitmap explosion the manager pools, and the detonators it spawns.
			ExplosionManager explosions = Add<ExplosionManager>(Obj("ExplosionManager"));
			GameObject bitmapExplosion = Engine.MakePrefab(GameModel("BitmapExplosion", null, Vector3.zero, new Vector3(10, 10, 0.01f)));
			Add<BitmapExplosion_0>(bitmapExplosion);
			explosions.explosionMedium = bitmapExplosion;
			explosions.detonator_insanity = GameDetonator("Detonator-Insanity");
			explosions.detonator_insanity_tie = GameDetonator("Detonator-Insanity-Tie");

			// Sound: the effects sources the sound engine plays.
			GameObject soundObj = Obj("SoundEngine");
			SoundEngine sound = Add<SoundEngine>(soundObj);
			sound.xwingEngines = GameSound("xwingEngines", soundObj, "xwing_engines_loop_0", true);
			sound.xwingFire_0 = GameSound("xwingFire_0", soundObj, "X-Wing Laser Fire_0");
			sound.tieFire_0 = GameSound("tieFire_0", soundObj, "TIE Fighter Fire_0");
			sound.tieExplosion_1 = GameSound("tieExplosion_1", soundObj, "TieExplosion_1");
			sound.xwingExplosion_0 = GameSound("xwingExplosion_0", soundObj, "XWingExplosion_0");
			sound.heartBeat = GameSound("heartBeat", soundObj, "HeartBeat", true);
			sound.protonTorpedoes = GameSound("protonTorpedoes", soundObj, "ProtonTorpedoes");
			sound.xwingShieldFlak = GameSound("xwingShieldFlak", soundObj, "ShieldFlak");
			sound.tieEngines = GameSound("tieEngines", soundObj, "tie_engines_loop", true);
			sound.falconFire = GameSound("falconFire", soundObj, "FalconFire");
			sound.ywingFire = GameSound("ywingFire", soundObj, "YWingLaser");
			sound.falconSingleShot = GameSound("falconSingleShot", soundObj, "FalconSingleShot");
			return ship;
		}

		static GameObject GameDetonator(string name) {
			GameObject d = Engine.MakePrefab(Obj(name));
			Add<Detonator>(d);
			Add<DetonatorSound>(Obj("DetonatorSound", d));
			return d;
		}

		/// <summary>A TIE fighter: body, trigger box, two cannons firing at its target, its sounds and models.</summary>
		static GameObject GameTie(string name, GameObject helmet) {
			GameObject tie = Engine.MakePrefab(GameModel(name, null, Vector3.zero, new Vector3(20, 20, 20)));
			Rigidbody body = Add<Rigidbody>(tie);
			body.useGravity = false;
			// About the player's speed at the same setting (TieFighter.updateMovement's force).
			body.mass = 75;
			body.drag = 2;
			BoxCollider box = Add<BoxCollider>(tie);
			box.size = new Vector3(20, 20, 20);
			box.isTrigger = true;
			TieFighter tf = Add<TieFighter>(tie);
			Material green = GameMaterial("tie_laser_green");
			tf.leftCannon = GameEmitter("tieCannonL", tie, new Vector3(-3, 0, 11), 2500, green);
			tf.rightCannon = GameEmitter("tieCannonR", tie, new Vector3(3, 0, 11), 2500, green);
			tf.tiePrefab = GameModel("TieModel", tie, Vector3.zero, new Vector3(16, 16, 10));
			tf.ywingPrefab = GameModel("YWingModel", tie, Vector3.zero, new Vector3(6, 2, 12));
			tf.yellowMaterial = GameMaterial("laser_yellow");
			tf.tieLaserSound = GameSound("tieLaserSound", tie, "TIE Fighter Fire_0");
			tf.explosion_1 = GameSound("explosion_1", tie, "TieExplosion_1");
			tf.tieEngine = GameSound("tieEngine", tie, "tie_engines_loop", true);
			tf.helmet = helmet;
			tf.xwCannonTL = GameMark("xwCannonTL", tie, new Vector3(-4, 1, 2));
			tf.xwCannonTR = GameMark("xwCannonTR", tie, new Vector3(4, 1, 2));
			tf.xwCannonBL = GameMark("xwCannonBL", tie, new Vector3(-4, -1, 2));
			tf.xwCannonBR = GameMark("xwCannonBR", tie, new Vector3(4, -1, 2));
			return tie;
		}

		/// <summary>The helmet a downed TIE may drop: it spins, and the ship flying through it thumps and scores (TiePilot).</summary>
		static GameObject GameHelmet() {
			GameObject helmet = Engine.MakePrefab(GameModel("TiePilotHelmet", null, Vector3.zero, new Vector3(2, 2, 2)));
			BoxCollider box = Add<BoxCollider>(helmet);
			box.size = new Vector3(2, 2, 2);
			box.isTrigger = true;
			Add<TiePilot>(helmet).thump = GameSound("thump", helmet, "thump");
			return helmet;
		}

		/// <summary>Scenes 1 and 2: the TIE fighters, their flight manager and the dog fight's manager; scene 2 adds the
		/// surface plane under the ship.</summary>
		static void DogFight(int n, GameObject ship) {
			Add<DogFightGameManager>(Obj("DogFightGameManager"));
			GameObject helmet = GameHelmet();
			Obj("DarthTieFighter_parent");
			TieFlightManager tfm = Add<TieFlightManager>(Obj("TieFlightManager"));
			tfm.tieFighter = GameTie("tieFighter", helmet);
			tfm.darthTieFighter = GameTie("DarthTieFighter", helmet);
			tfm.mainCamera = Camera.main;
			tfm.tieCount = 5;
			tfm.quantity = n == 1 ? 8 : 12;
			tfm.fieldHeight = 100;
			tfm.debug = false;

			if (n == 2) {
				GameObject plane = GameModel("InfinitePlane", null, new Vector3(0, -3000, 0), new Vector3(1, 0, 1));
				plane.transform.localScale = new Vector3(20000, 1, 20000);
				InfinitePlane ip = Add<InfinitePlane>(plane);
				ip.target = ship;
				ip.tfm = tfm;
				ip.horizonGlow = GameModel("HorizonGlow", null, new Vector3(0, -2900, 8000), new Vector3(20000, 200, 1));
			}
		}
	}
}
