// The AR sections' contents, built in code as the scene file held them: per character an ARCharacter
// with its loader and controller, the placeholder prefab of its pack (holder entries for every clip,
// source, particle and object key its controller names, blanks for its effect scripts), its poster
// target and its selector page; Nexo adds the shared effects, the shield, a two-part poster and the
// power descriptors. One table row per character, one generic builder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Vuforia;
using static SceneUtil;
using Object = UnityEngine.Object;

public static class SceneCharacters
{
	const bool App = true, Web = false;

	/// <summary>
	/// One character: section, name (its poster is name + "-poster"), controller, pack id (null: a rig
	/// built into the scene), whether the pack ships with the app (else it is served), the audio
	/// source keys in layer order, and "field=a,b;..." values for its scripts. The values of a
	/// controller's string field are clip keys when the field's name holds "Clip", else particle
	/// keys; "+clip", "+fx" and "+obj" add keys the code names inline; "+add" adds scripts to the
	/// prefab ("Type" on its root, "Type@child" on a child); a GameObject field given a script name
	/// gets a prefab holding that script.
	/// </summary>
	sealed class Spec
	{
		public readonly string Section, Name, Pack;
		public readonly Type Controller;
		public readonly bool Bundled;
		public readonly string[] Sources;
		public readonly List<KeyValuePair<string, string[]>> Values = new List<KeyValuePair<string, string[]>>();
		public readonly List<string> Clips = new List<string>(), Fx = new List<string>(), Objects = new List<string>(), Adds = new List<string>();

		public Spec(string section, string name, Type controller, string pack, bool bundled, string sources, string values)
		{
			Section = section; Name = name; Controller = controller; Pack = pack; Bundled = bundled;
			Sources = sources.Split(',', StringSplitOptions.RemoveEmptyEntries);
			foreach (string entry in values.Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				string key = entry.Split('=')[0];
				string[] list = entry.Split('=')[1].Split(',');
				FieldInfo field = controller.GetField(key);
				if (key == "+clip" || key == "+fx" || key == "+obj" || key == "+add")
				{
					(key == "+clip" ? Clips : key == "+fx" ? Fx : key == "+obj" ? Objects : Adds).AddRange(list);
					continue;
				}
				Values.Add(new KeyValuePair<string, string[]>(key, list));
				if (field != null && (field.FieldType == typeof(string) || field.FieldType == typeof(string[])))
				{
					(key.Contains("Clip") ? Clips : Fx).AddRange(list);
				}
			}
		}
	}

	static readonly Spec[] Specs =
	{
		new Spec("minifig", "minifig", typeof(BasicMinifigController), "minifig-basic", App, "sfx",
			"+clip=enter,idle;+add=AnimEventListener;AnimTriggerName=Wave"),
		new Spec("minifig", "ninjago", typeof(NinjagoController), "minifig-ninjago", App, "sfx",
			"+clip=enter,idle;handFlames=flame-left,flame-right;+add=AnimPlayOneShot"),
		new Spec("minifig", "chase", typeof(ChaseController), "minifig-chase", App, "sfx",
			"SfxClips=chase-enter,chase-pose-2,chase-pose-2-idle,chase-beckon,chase-pose-1;+add=ToggleGameObjectFromAnimation"),
		new Spec("minifig", "clay", typeof(ClayController), "minifig-clay", App, "movement,globlin",
			"swordEffect=sword;groundHitEffect=ground-hit;globlinClip=globlin;movementClips=step-0,step-1,step-2,step-3"),
		new Spec("minifig", "cole", typeof(ColeController), "minifig-cole", App, "sfx,movement",
			"IntroEffects=intro-smoke,intro-rocks;MovementClips=move-0,move-1;SfxClips=cole-intro;+add=MinifigAlphaAnimator"),
		new Spec("minifig", "friends", typeof(FriendsController), "minifig-extra", Web, "footsteps,clap,song",
			"songClip=song;whisperClip=whisper;footstepClips=step-0,step-1,step-2,step-3;clapClips=clap-0,clap-1,clap-2"),
		new Spec("minifig", "lloyd", typeof(LloydController), "minifig-lloyd", App, "sfx,sfx-2",
			"IntroEffects=intro-lightning;SfxClips=lloyd-0,lloyd-1,lloyd-2,lloyd-3,lloyd-4,lloyd-5,lloyd-6,lloyd-7,lloyd-8;+add=AnimateMatAlpha"),
		new Spec("minifig", "miner", typeof(MinerController), "minifig-miner", App, "sfx,movement",
			"IntroEffects=intro-dust;DrillEffects=drill-sparks,drill-dust;LavaEffects=lava;MovementClips=move-0,move-1;SfxClips=drill,lava;+add=MonoBehaviorDiagnostic"),
		new Spec("minifig", "fireman", typeof(FiremanController), "minifig-fireman", App, "footsteps,clothing,extinguisher,ladder,fire-1,fire-2,misc",
			"leftFireClip=fire-left;rightFireClip=fire-right;faceWipeClip=face-wipe;ladderClips=ladder-0,ladder-1;clothingClips=clothing-0,clothing-1,clothing-2;" +
			"sprayClips=spray-0,spray-1,spray-2;extinguisherHitClips=hit-0,hit-1;FireLeft=fire-left;FireRight=fire-right;Extinguisher=extinguisher;" +
			"ExtinguisherSmall=extinguisher-small;ExtinguisherCloud=extinguisher-cloud;+obj=visor"),
		new Spec("minifig", "batman", typeof(PauseAnimator), null, App, "", "+add=BatmanEffects,Billboard@signal"),
		new Spec("minifig", "ironman", typeof(PauseAnimator), null, App, "", "+add=IronManEffects;blasterBoltPrefab=SelfDestructingProjectile"),
		new Spec("minifig", "rey", typeof(PauseAnimator), null, App, "",
			"+add=StarWarsReyEffects,MaterialFade;blasterBoltPrefab=SelfDestructingProjectileUnguided;MaxRadius=600"),
		new Spec("minifig", "scuba", typeof(PauseAnimator), null, App, "", "+add=ScubaDiverEffects,ScrollingUVs@water"),

		new Spec("santa", "santa", typeof(SantaWishController), "santa", Web, "sfx,movement,toy,bubble-0,bubble-1,bubble-2",
			"SfxClips=ho-ho,bell;MovementClips=move-0,move-1;ToyClips=toy-car,toy-plane,toy-trike;BubbleClips=bubble-0,bubble-1,bubble-2;" +
			"+obj=spinner,car,plane,trike,bubble;+add=SetRenderQueue@bubble"),
		new Spec("santa", "santa-2016", typeof(Santa2016Controller), "santa-2016", App, "snow,laugh,bells,movement,sleeve,snowball,wave",
			"SfxClips=snow,laugh,bells,movement,sleeve,snowball,wave;SnowEffects=snow-near,snow-far"),

		new Spec("nexo", "arrow-strike", typeof(ArrowStrikeController), "nexo-power-1", Web, "power,vo",
			"+clip=Arrow-Strike-Full,arrow-strike-vo;PowerEffectKeys=arrow-0,arrow-1,arrow-2,arrow-3,arrow-4"),
		new Spec("nexo", "hammer-slam", typeof(HammerSlamController), "nexo-power-2", Web, "power,vo",
			"+clip=Hammer-Slam-Full,hammer-slam-vo;PowerEffectKeys=nexocubes,GlobImpact-0,GlobImpact-1,GlobImpact-2,GlobImpact-3,GlobImpact-4"),
		new Spec("nexo", "phoenix-blaze", typeof(PhoenixBlazeController), "nexo-power-3", Web, "power,vo",
			"+clip=phoenixblaze,phoenixblaze-vo;PowerEffectKeys=nexobird"),
		new Spec("nexo", "sword-tornado", typeof(SwordTornadoController), "nexo-power-4", App, "power,vo",
			"+clip=Nexo_Sword Tornado_dlb_01,sword-tornado-vo;PowerEffectKeys=tornado;+add=TornadoParticles@fx-tornado"),
	};

	/// <summary>
	/// Fills one section ("minifig", "santa" or "nexo") before the scene wakes: the characters under
	/// the controller's arHolder (left inactive for StartAR), posters under the controller in the
	/// tracker data set named after the section, pages in the character scroller, and the pack
	/// prefabs under Scene.Prefabs (bundled packs' files written to streamingAssetsPath).
	/// </summary>
	public static void BuildSection(string section, ARPhotoController controller, Camera arCamera)
	{
		GameObject holder = controller.arHolder = MakeInactive("arHolder", controller.gameObject);
		DataSet dataSet = TrackerManager.Instance.GetTracker<ObjectTracker>().CreateDataSet();
		dataSet.Load(section);
		controller.dataSetType = (DataSetService.DataSetGroupType)Enum.Parse(typeof(DataSetService.DataSetGroupType), Title(section));
		controller.wrongPosterPopup = (PopupGUIController.PopupType)Enum.Parse(typeof(PopupGUIController.PopupType), "WrongPoster" + Title(section));
		controller.characters = new List<ARCharacter>();
		controller.posterTargets = new List<TrgTrackableEventHandler>();

		NexoCommonEffects common = null;
		if (section == "nexo")
		{
			common = Make("nexo-common-effects", holder, typeof(NexoCommonEffects)).GetComponent<NexoCommonEffects>();
			Fill(common);
		}
		foreach (Spec spec in Specs.Where(s => s.Section == section))
		{
			ARCharacter character = BuildCharacter(spec, holder, common);
			controller.characters.Add(character);
			if (common == null)
			{
				controller.posterTargets.Add(Poster(spec.Name + "-poster", controller.gameObject, dataSet, character, typeof(TrgTrackableEventHandler)));
				Page(character, controller.guiController as ARPhotoGUIController);
			}
		}

		if (section == "minifig")
		{
			// The rigs built into the scene, driven together.
			AnimatorManager rigs = Make("rig-animators", holder, typeof(AnimatorManager)).GetComponent<AnimatorManager>();
			rigs.animators = holder.GetComponentsInChildren<PauseAnimator>(true).Cast<IAnimatorController>().ToList();
			rigs.billboards = holder.GetComponentsInChildren<Billboard>(true).ToList();
		}
		if (section == "santa")
		{
			controller.SantaIdInPosterTargets = 0;
		}
		if (common != null)
		{
			BuildNexoTargets(controller, dataSet, arCamera);
		}
	}

	static ARCharacter BuildCharacter(Spec spec, GameObject holder, NexoCommonEffects common)
	{
		GameObject go = Make(spec.Name, holder, spec.Section == "santa" ? typeof(WishARCharacter) : typeof(ARCharacter));
		ARCharacter character = go.GetComponent<ARCharacter>();
		GameObject body = Body(spec, spec.Pack == null ? go : Scene.Prefabs);
		Component controller;
		if (spec.Pack == null)
		{
			controller = body.AddComponent(spec.Controller);
			character.animController = (AnimatorController)controller;
			character.animator = body.GetComponent<Animator>();
			body.SetActive(true);
		}
		else
		{
			ARAssetLoader loader = go.AddComponent<ARAssetLoader>();
			loader.AssetBundleId = spec.Pack;
			loader.BundledWithApp = spec.Bundled;
			AudioController audio = go.AddComponent<AudioController>();
			audio.sourceKeys = spec.Sources.ToList();
			ParticleController particles = go.AddComponent<ParticleController>();
			controller = go.AddComponent(spec.Controller);
			SetField(controller, "audioController", audio);
			SetField(controller, "particleController", particles);
			AssetBundle.RegisterPrefab(spec.Pack, body);
			if (spec.Bundled)
			{
				// Where ARAssetLoader looks for a bundled pack without a config link.
				Directory.CreateDirectory(Application.streamingAssetsPath);
				File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "android-" + spec.Pack + "-v0.unity3d"), spec.Pack);
				// And where it looks when the config links the pack (".../packs/<id>.xz").
				File.WriteAllText(Path.Combine(Application.streamingAssetsPath, spec.Pack), spec.Pack);
			}
		}
		if (common != null)
		{
			((NexoPowerController)controller).CommonEffects = common;
			NexoPowerDescriptor descriptor = go.AddComponent<NexoPowerDescriptor>();
			descriptor.Name = Title(spec.Name);
			descriptor.TextureName = spec.Name;
			descriptor.PowerHolder = go;
			// Until NexoGUIController gives the power its page (on its Start), a blank one: the
			// config service's Awake may already delete downloads through it.
			character.scrollAsset = go.AddComponent<SelectableAsset>();
		}

		List<Component> scripts = new List<Component> { controller };
		foreach (string add in spec.Adds)
		{
			string[] parts = add.Split('@');
			Transform on = parts.Length > 1 ? body.transform.Find(parts[1]) : body.transform;
			GameObject target = on != null ? on.gameObject : Visible(Make(parts[1], body));
			scripts.Add(target.AddComponent(ScriptType(parts[0])));
		}
		foreach (KeyValuePair<string, string[]> value in spec.Values)
		{
			Component script = scripts.FirstOrDefault(c => c.GetType().GetField(value.Key) != null);
			FieldInfo field = script.GetType().GetField(value.Key);
			field.SetValue(script, Parse(field, value.Value));
		}
		foreach (Component script in scripts)
		{
			Fill(script);
		}
		if (controller is PauseAnimator rig)
		{
			rig.myAudio = rig.enterAudio;
		}
		return character;
	}

	/// <summary>
	/// The placeholder model (inactive): Animator, a mesh, and the three holders with one blank entry
	/// per key: an AudioSource per source key, a clip per clip key, a ParticleGroup of one
	/// ParticleSystem per particle key, a rendered object per object key.
	/// </summary>
	static GameObject Body(Spec spec, GameObject parent)
	{
		GameObject body = MakeInactive(spec.Name + "-model", parent,
			typeof(Animator), typeof(AudioHolder), typeof(ParticleHolder), typeof(ObjectHolder));
		Visible(Make("mesh", body));
		body.GetComponent<AudioHolder>().AudioClips = spec.Clips.Distinct().Select(k =>
			new AudioHolder.DictionaryEntryClip { key = k, clip = AudioClip.Create(k, 2f) }).ToList();
		body.GetComponent<AudioHolder>().AudioSources = spec.Sources.Select(k =>
			new AudioHolder.DictionaryEntrySources { key = k, source = Make("audio-" + k, body, typeof(AudioSource)).GetComponent<AudioSource>() }).ToList();
		body.GetComponent<ParticleHolder>().ParticleSystems = spec.Fx.Distinct().Select(k =>
			new ParticleHolder.DictionaryEntryParticle { key = k, particles = Group("fx-" + k, body) }).ToList();
		body.GetComponent<ObjectHolder>().GameObjects = spec.Objects.Select(k =>
			new ObjectHolder.DictionaryEntryGameObject { key = k, gameObject = Visible(Make(k, body)) }).ToList();
		Transform bubble = body.transform.Find("bubble");
		if (bubble != null)
		{
			// SantaWish's bubble template, copied per toy: a shell and its popping effect.
			Group("pop", bubble.gameObject);
			bubble.gameObject.SetActive(false);
		}
		return body;
	}

	static TrgTrackableEventHandler Poster(string name, GameObject parent, DataSet dataSet, ARCharacter character, Type handler)
	{
		GameObject go = Make(name, parent, typeof(ImageTargetBehaviour), handler);
		go.GetComponent<ImageTargetBehaviour>().TrackableName = name;
		dataSet.Add(go.GetComponent<ImageTargetBehaviour>());
		go.GetComponent<TrgTrackableEventHandler>().character = character;
		return go.GetComponent<TrgTrackableEventHandler>();
	}

	/// <summary>
	/// The character's page in the selector, after those already there; a served pack's page carries
	/// its download and download view.
	/// </summary>
	static void Page(ARCharacter character, ARPhotoGUIController gui)
	{
		if (gui == null || gui.scroller == null)
		{
			return;
		}
		ScrollView scroller = gui.scroller;
		int index = scroller.GetComponentsInChildren<SelectableMinifig>(true).Length;
		GameObject page = Make("page-" + character.name, scroller.gameObject, typeof(SelectableMinifig));
		page.transform.localPosition = new Vector3(index * scroller.pageSize, 0f, 0f);
		SelectableMinifig selectable = page.GetComponent<SelectableMinifig>();
		selectable.character = character;
		selectable.content = Visible(Make("content", page));
		selectable.content.SetActive(false);
		character.scrollAsset = selectable;
		if (character.loader != null && !character.loader.BundledWithApp)
		{
			ARAssetDownload download = page.AddComponent<ARAssetDownload>();
			download.loader = character.loader;
			download.asset = selectable;
			download.view = Scene.BuildDownloadView(page);
		}
		scroller.xRange = new Vector2(-index * scroller.pageSize, 0f);
	}

	/// <summary>
	/// Nexo's posters: the shield, and the two-part poster reported as one target (its content,
	/// placed by PsuedoChild, follows whichever part was found last); TargetManager watches both, and
	/// an effects camera follows the AR camera's projection.
	/// </summary>
	static void BuildNexoTargets(ARPhotoController controller, DataSet dataSet, Camera arCamera)
	{
		ARCharacter first = controller.characters[0];
		TrgTrackableEventHandler shield = Poster("nexo-shield", controller.gameObject, dataSet, first, typeof(TrgTrackableEventHandler));
		TrgMultiTrackableEventManager poster = Make("nexo-poster", controller.gameObject, typeof(TrgMultiTrackableEventManager))
			.GetComponent<TrgMultiTrackableEventManager>();
		poster.character = first;
		poster.handlerList = new List<TrgMultiTrackableEventHandler>();
		poster.holderList = new List<Transform>();
		foreach (string part in new[] { "nexo-poster-a", "nexo-poster-b" })
		{
			TrgMultiTrackableEventHandler handler = (TrgMultiTrackableEventHandler)Poster(part, poster.gameObject, dataSet, first, typeof(TrgMultiTrackableEventHandler));
			handler.manager = poster;
			poster.handlerList.Add(handler);
			poster.holderList.Add(Make("content", handler.gameObject).transform);
		}
		poster.CurrentHolder = poster.holderList[0];
		controller.posterTargets.Add(shield);
		controller.posterTargets.Add(poster);

		TargetManager targets = Make("nexo-targets", controller.gameObject, typeof(TargetManager)).GetComponent<TargetManager>();
		targets.shield = shield;
		targets.poster = poster;
		GameObject content = Visible(Make("nexo-poster-content", controller.arHolder, typeof(PsuedoChild), typeof(Billboard), typeof(SpriteSheetView)));
		content.GetComponent<PsuedoChild>().parent = poster.CurrentHolder;
		Make("nexo-effects-camera", controller.arHolder, typeof(Camera), typeof(SecondaryARCamera)).GetComponent<SecondaryARCamera>().ArCamera = arCamera;
	}

	/// <summary>
	/// Gives each empty public object field of a script (its own classes, not [HideInInspector]) a
	/// blank: a clip, a material, or a child object named after the field holding the component (a
	/// particle field takes the object's own system when it has one); arrays get two entries. The
	/// other empty fields get SceneUtil's blanks with the rest of the scene.
	/// </summary>
	static void Fill(Component script)
	{
		for (Type t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				object value = f.GetValue(script);
				Type type = f.FieldType;
				if ((value is Object o ? o != null : value != null) || f.IsDefined(typeof(HideInInspector), false))
				{
					continue;
				}
				if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType()))
				{
					Array array = Array.CreateInstance(type.GetElementType(), 2);
					for (int i = 0; i < array.Length; i++)
					{
						array.SetValue(Blank(script, f.Name + "-" + i, type.GetElementType()), i);
					}
					f.SetValue(script, array);
				}
				else if (typeof(Object).IsAssignableFrom(type))
				{
					f.SetValue(script, Blank(script, f.Name, type));
				}
			}
		}
	}

	static Object Blank(Component owner, string name, Type type)
	{
		if (type == typeof(AudioClip))
		{
			return AudioClip.Create(name, 2f);
		}
		if (type == typeof(Material))
		{
			return BlankMaterial(name);
		}
		if (type == typeof(ParticleSystem) && owner.GetComponent<ParticleSystem>() != null)
		{
			return owner.GetComponent<ParticleSystem>();
		}
		GameObject go = Make(name, owner.gameObject);
		if (type == typeof(GameObject) || typeof(Renderer).IsAssignableFrom(type) || type == typeof(AnimatedTextureUV))
		{
			Visible(go);
		}
		if (type == typeof(GameObject))
		{
			return go;
		}
		Component c = go.GetComponent(type) ?? go.AddComponent(type);
		if (c is AudioSource source)
		{
			source.clip = AudioClip.Create(name, 2f);
		}
		if (c is ParticleGroup)
		{
			go.AddComponent<ParticleSystem>();
		}
		if (type.Assembly == typeof(ARCharacter).Assembly)
		{
			Fill(c);
		}
		return c;
	}

	static object Parse(FieldInfo field, string[] values)
	{
		if (field.FieldType == typeof(string[]))
		{
			return values;
		}
		if (field.FieldType == typeof(float))
		{
			return float.Parse(values[0], CultureInfo.InvariantCulture);
		}
		if (field.FieldType == typeof(GameObject))
		{
			// A prefab (active, under the inactive prefab root) holding the named script.
			return Visible(Make(field.Name, Scene.Prefabs, ScriptType(values[0])));
		}
		return values[0];
	}

	static ParticleGroup Group(string name, GameObject parent)
	{
		return Make(name, parent, typeof(ParticleGroup), typeof(ParticleSystem)).GetComponent<ParticleGroup>();
	}

	static GameObject Visible(GameObject go)
	{
		go.AddComponent<MeshRenderer>().sharedMaterial = BlankMaterial(go.name);
		return go;
	}

	static Type ScriptType(string name)
	{
		return typeof(ARCharacter).Assembly.GetType(name);
	}

	static string Title(string name)
	{
		return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(name.Replace('-', ' '));
	}
}
