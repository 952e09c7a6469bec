// The hero prefab that GameplayController instantiates: the eight heroes' movement controllers in CharacterOption order
// (then the Anakin and Droopy forms), the swap, melee, ranged, bomb and talk controllers, the animator child with its
// event receiver, the liquid and ice detectors, and the attack collision prefabs that the heroes instantiate.
using System;
using System.Linq;
using System.Reflection;
using GarvaRio;
using UnityEngine;

public static partial class Prefabs
{
    public const string HeroPath = "Hero";

    static readonly Type[] HeroControllers =
    {
        typeof(LukeController), typeof(LeiaController), typeof(HanController), typeof(ChewieController), typeof(VaderController),
        typeof(BobaController), typeof(GreedoController), typeof(EmperorController), typeof(AnakinController), typeof(DroopyController)
    };

    static GameObject HeroPrefab()
    {
        // Only the root gets the Player layer; the Animator and Jetpack children keep a new
        // GameObject's default layer, while the two detectors below set their own layers.
        var root = new GameObject("Player") { layer = LayerManager.Player };
        // The SpriteRenderer on this child is the one handed to DamageFeedbackController later, so
        // the hero's sprite and its damage feedback share one renderer.
        var animator = new GameObject("Animator", typeof(Animator), typeof(PlayerAnimationEventReceiver), typeof(SpriteRenderer));
        animator.transform.SetParent(root.transform, false);
        var controller = root.AddComponent<CharacterController2D>();
        // The hero's collision box is 0.6 units wide and 0.9 high.
        controller.boxCollider.size = new Vector2(0.6f, 0.9f);
        // `<<` binds tighter than `|`, so the Hazard layer's bit is shifted first and then merged
        // into the solid-tile mask; the hero can stand on hazard tiles as well as solid ones.
        controller.platformMask = LayerManager.InanimateSolidTileMask | 1 << LayerManager.Hazard;
        // The sheet's rows tune the eight heroes at start; the Anakin and Droopy forms keep Vader's and Luke's.
        var sheet = GoogleSheetsConnector.Instance.LoadFromSavedSheet(Resources.Load<TextAsset>("character-sheet").text);
        // All ten movement controllers live on the same root, so adding a type here also needs a
        // sheet row for it in the mapping below.
        foreach (Type t in HeroControllers)
        {
            // The cast throws if a listed type does not derive from CharacterMovementController2D.
            var movement = (CharacterMovementController2D)root.AddComponent(t);
            // Each of the first eight types uses its own index in HeroControllers as its sheet
            // row, so LukeController reads row 0. Anakin and Droopy sit at indexes 8 and 9, but
            // those values are never used as rows: Anakin reads the CharacterOption.Vader row and
            // Droopy reads the CharacterOption.Luke row.
            int row = t == typeof(AnakinController) ? (int)CharacterOption.Vader : t == typeof(DroopyController) ? (int)CharacterOption.Luke : Array.IndexOf(HeroControllers, t);
            (movement.movement, movement.waterMovement) = (sheet.movementAttributes[row], sheet.waterMovementAttributes[row]);
            (movement.attributes, movement.cameraAttributes) = (sheet.otherCharacterAttributes[row], sheet.cameraAttributes[row]);
            // Each hero gets its own AttackAttributes instance, so the type and offset set below
            // are never shared between heroes.
            movement.attackAttributes = new AttackAttributes();
            // Every hero gets a separate sound group, but all of them hold the same seven clips on
            // mix channel 1.
            movement.soundInfo = new CharacterSoundGroup
            {
                jump = Clip("Jump", 1), doubleJump = Clip("DoubleJump", 1), land = Clip("Land", 1), meleeAttack1 = Clip("Melee1", 1),
                meleeAttack2 = Clip("Melee2", 1), hurt = Clip("Hurt", 1), death = Clip("Death", 1), mixChannel = MixChannels[1]
            };
            // Six types count as ranged here. Luke, Vader, Emperor and Anakin fall through to
            // melee.
            bool ranged = t == typeof(LeiaController) || t == typeof(HanController) || t == typeof(ChewieController) || t == typeof(BobaController)
                || t == typeof(GreedoController) || t == typeof(DroopyController);
            movement.attackAttributes.type = ranged ? AttackAttributes.AttackType.Ranged : AttackAttributes.AttackType.Melee;
            // This offset is set for melee heroes too, not only ranged ones.
            movement.attackAttributes.blasterSpawnOffset = new Vector3(0.5f, 0.1f, 0f);
            // Luke is the only controller enabled on the built prefab; the other nine start
            // disabled.
            movement.enabled = t == typeof(LukeController);
        }
        root.AddComponent<CharacterSwapController>();
        var player = root.GetComponent<PlayerController>();
        player.meleeController = root.AddComponent<MeleeController>();
        player.RangedController = root.AddComponent<RangedController>();
        root.AddComponent<ThermalDetonatorController>();
        root.AddComponent<TalkController>();
        root.AddComponent<DamageFeedbackController>().spriteRenderer = animator.GetComponent<SpriteRenderer>();
        // These wirings reach private fields by name, so renaming one of these fields on the
        // target class breaks the link.
        Set(animator.GetComponent<PlayerAnimationEventReceiver>(), "_meleeController", player.meleeController);
        Set(animator.GetComponent<PlayerAnimationEventReceiver>(), "_rangedController", player.RangedController);
        Set(player.meleeController, "_lightsaberContactFilter", Filter(LayerManager.PlayerBoltDamageMask));
        // Each of the five ranged heroes from the sheet gets the same buffer values (12, 6, 2).
        Set(player.RangedController, "shotBufferInfo", new[] { CharacterOption.Leia, CharacterOption.Han, CharacterOption.Chewie, CharacterOption.Boba, CharacterOption.Greedo }
            .Select(c => new RangedController.ShotBufferInfo(c, 12, 6, 2)).ToArray());
        // Droopy's buffer is keyed to CharacterOption.Luke, which matches the Luke sheet row
        // Droopy reads its movement from.
        Set(player.RangedController, "_droopBufferInfo", new RangedController.ShotBufferInfo(CharacterOption.Luke, 12, 6, 2));

        var swap = root.GetComponent<CharacterSwapController>();
        // There are seventeen field/file pairs, and several forms share one animator controller
        // from HeroControllers/. All three Lukes use "Luke", three of the four Leias use "Leia",
        // the Boushh Leia uses "Boushh", and Anakin reuses "Vader".
        foreach ((string field, string file) in new[] { ("_tatooineLuke", "Luke"), ("_pilotLuke", "Luke"), ("_jediLuke", "Luke"), ("_boushhLeia", "Boushh"),
            ("_bunsLeia", "Leia"), ("_hothLeia", "Leia"), ("_endorLeia", "Leia"), ("_vestHan", "Han"), ("_hothHan", "Han"), ("_stormtrooperHan", "Han"),
            ("_chewie", "Chewie"), ("_vader", "Vader"), ("_anakin", "Vader"), ("_boba", "Boba"), ("_greedo", "Greedo"), ("_emperor", "Emperor"), ("_droopy", "Droopy") })
            Set(swap, field, Resources.Load<RuntimeAnimatorController>("HeroControllers/" + file));
        // The swap controller holds direct references to the two extra forms, which have no
        // CharacterOption slot of their own.
        Set(swap, "_anakinSkywalker", root.GetComponent<AnakinController>());
        Set(swap, "_droopyMcCool", root.GetComponent<DroopyController>());

        // One lightsaber prefab with eleven frame colliders (ids 1–7 and 10–13) is shared by Luke,
        // Vader and Anakin. Leia's spear prefab, with ids 1–12, is built only on Leia's pass
        // through the loop.
        GameObject saber = FrameColliders<LightsaberAttackCollision>("LightsaberCollision", "_colliderInfo", 1, 2, 3, 4, 5, 6, 7, 10, 11, 12, 13);
        foreach (Type t in new[] { typeof(LukeController), typeof(VaderController), typeof(AnakinController), typeof(LeiaController) })
        {
            Component hero = root.GetComponent(t);
            Set(hero, "_collisionPrefab", t == typeof(LeiaController) ? FrameColliders<BoushhSpearAttackCollision>("SpearCollision", "_colliderInfo", 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12) : saber);
            Set(hero, "_meleeController", player.meleeController);
        }
        var emperor = root.GetComponent<EmperorController>();
        // This prefab is created unparented in the scene, like the saber and spear prefabs, and is
        // not part of the hero hierarchy.
        var lightning = new GameObject("EmperorCollision", typeof(BoxCollider2D), typeof(CapsuleCollider2D), typeof(EmperorAttackCollision)) { layer = AttackLayer };
        var attack = lightning.GetComponent<EmperorAttackCollision>();
        Set(attack, "_lightningCollider", lightning.GetComponent<BoxCollider2D>());
        Set(attack, "_dashCollider", lightning.GetComponent<CapsuleCollider2D>());
        Set(attack, "_lightningFilter", Filter(LayerManager.PlayerBoltDamageMask));
        Set(attack, "_screwFilter", Filter(LayerManager.PlayerBoltDamageMask));
        // A 3×1 box offset by 1.5 runs from the collision object's centre to 3 units forward (x 0
        // to 3).
        lightning.GetComponent<BoxCollider2D>().size = new Vector2(3f, 1f);
        lightning.GetComponent<BoxCollider2D>().offset = new Vector2(1.5f, 0f);
        Set(emperor, "_collisionPrefab", lightning);
        Set(emperor, "_lightningClip", Clip("Lightning", 2));
        emperor._dashSpeed = 12f;
        // The jetpack child starts inactive, and it is wired both ways: it points at
        // BobaController and BobaController points back at it.
        var jetpack = new GameObject("Jetpack", typeof(ParticleSystem), typeof(BobaJetpackController));
        jetpack.transform.SetParent(root.transform, false);
        jetpack.SetActive(false);
        Set(jetpack.GetComponent<BobaJetpackController>(), "_bobaMovementController", root.GetComponent<BobaController>());
        Set(jetpack.GetComponent<BobaJetpackController>(), "_particles", jetpack.GetComponent<ParticleSystem>());
        Set(root.GetComponent<BobaController>(), "_jetpack", jetpack.GetComponent<BobaJetpackController>());
        // Boba's jetpack thrust lasts 0.4 seconds and uses a force of 12.
        Set(root.GetComponent<BobaController>(), "_jetpackThrustDuration", 0.4f);
        Set(root.GetComponent<BobaController>(), "_jetpackForce", 12f);
        Set(root.GetComponent<ChewieController>(), "_soundFileRoot", "Characters/Chewie/ChewieYell");

        // The ice trigger is 0.5×0.2 and centred 0.5 below the root, so it spans y −0.6 to −0.4.
        // It sits on IceLayer, the same layer its contact filter looks for.
        BoxCollider2D ice = Trigger("IceDetector", root.transform, IceLayer, new Vector2(0.5f, 0.2f), new Vector2(0f, -0.5f));
        var iceDetector = ice.gameObject.AddComponent<IceDetector>();
        Set(iceDetector, "_boxCollider2D", ice);
        Set(iceDetector, "_swapController", swap);
        Set(iceDetector, "_iceContactFilter", Filter(1 << IceLayer));
        // The liquid trigger is a circle of radius 0.3 centred on the root. It sits on the Liquid
        // layer and its filter matches only that layer.
        var liquid = new GameObject("LiquidDetector", typeof(CircleCollider2D)) { layer = LayerManager.Liquid };
        liquid.transform.SetParent(root.transform, false);
        liquid.GetComponent<CircleCollider2D>().isTrigger = true;
        liquid.GetComponent<CircleCollider2D>().radius = 0.3f;
        var liquidDetector = liquid.AddComponent<LiquidDetector>();
        Set(liquidDetector, "_circleCollider", liquid.GetComponent<CircleCollider2D>());
        Set(liquidDetector, "_swapController", swap);
        Set(liquidDetector, "_liquidContactFilter", Filter(1 << LayerManager.Liquid));
        return root;
    }

    /// <summary>
    /// The filter checks contacts against the layer mask and includes trigger colliders.
    /// </summary>
    static ContactFilter2D Filter(int mask) => new ContactFilter2D { useLayerMask = true, layerMask = mask, useTriggers = true };

    // An attack collision prefab: one trigger collider per animation frame id, in the component's private
    // (frame id, collider) array.
    static GameObject FrameColliders<T>(string name, string field, params int[] ids) where T : Component
    {
        // The attack prefab has no parent and no collider of its own; its colliders are per-frame
        // child objects.
        var go = new GameObject(name);
        // The named field must be a private instance array field on T. Its element type must
        // expose public fields "id" (an enum) and "collider".
        FieldInfo info = typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
        Type entry = info.FieldType.GetElementType();
        Array entries = Array.CreateInstance(entry, ids.Length);
        for (int i = 0; i < ids.Length; i++)
        {
            // Each 1.2×1 box, offset by 0.6, spans x 0 to 1.2 in front of the prefab's origin.
            // Children are named "Frame" plus the id, so id 10 gives "Frame10".
            BoxCollider2D box = Trigger("Frame" + ids[i], go.transform, AttackLayer, new Vector2(1.2f, 1f), new Vector2(0.6f, 0f));
            // Every frame collider starts disabled.
            box.enabled = false;
            // e is boxed, so when the entry type is a struct the two SetValue calls change the
            // box, and the filled box is then copied into the array.
            object e = Activator.CreateInstance(entry);
            // Enum.ToObject turns the int id into the id field's enum type; a plain int would not
            // fit that field.
            entry.GetField("id").SetValue(e, Enum.ToObject(entry.GetField("id").FieldType, ids[i]));
            entry.GetField("collider").SetValue(e, box);
            entries.SetValue(e, i);
        }
        // The component is added only after the array is complete, and the whole array is assigned
        // in one step.
        info.SetValue(go.AddComponent<T>(), entries);
        return go;
    }
}
