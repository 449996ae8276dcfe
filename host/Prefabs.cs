/*
 * Registers one factory per level cell name, each building a fresh GameObject with colliders and
 * the game's own scripts. Register pairs a name with a builder. Add wraps the builder so that each
 * call of the factory makes a new root object, named after the last segment of the path, which the
 * builder then fills. Most builders start from Room (a floor slab plus back wall) or from BackWall
 * alone, then add one feature. Child and Box are the shared helpers, and Scenes reuses Child
 * through a static import.
 */
using Assets.Brilavo_Scripts;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The level prefabs that InitLevel names, with blank art: the geometry the character needs
    /// (cells 1.5 wide and 3 high, `floor` slabs at local y -0.2..0, back walls except at the exits)
    /// and the project's own components where the scripts look them up. A Full cell is solid from
    /// its own slab's place up to the slab of the cell above (local y -0.2..2.8).
    /// </summary>
    public static class Prefabs
    {
        /// <summary>
        /// Cell width along x, used by every slab, wall and trigger that spans a whole cell.
        /// </summary>
        const float Width = 1.5f;

        /// <summary>
        /// The Left and Right variants of ClosedDoor and EndDoor build identical cells here; only
        /// the registered name differs.
        /// </summary>
        public static void Register()
        {
            // The Full box is 2 deep around z 0 and gets no separate BackWall, so the solid block
            // fills the cell by itself.
            Add("Full", c => Box(c, "Wall", new Vector3(0, 1.3f, 0), new Vector3(Width, 3, 2)));
            Add("Floor", c => { Room(c); Decoration(c); });
            Add("Empty", BackWall);
            Add("Pillar", c => { Room(c); Pillar(c); });
            // The BigPillar child gets a Renderer but no collider here, so it does not block the
            // character.
            Add("BigPillarBottom", c => { Room(c); Child(c, "BigPillar", Vector3.zero).AddComponent<Renderer>(); });
            Add("BigPillarTop", c => { BackWall(c); Child(c, "BigPillar", Vector3.zero).AddComponent<Renderer>(); });
            Add("ClosedDoorLeft", c => { Room(c); Child(c, "Door", Vector3.zero); });
            Add("ClosedDoorRight", c => { Room(c); Child(c, "Door", Vector3.zero); });
            Add("EndDoorLeft", Exit);
            Add("EndDoorRight", Exit);
            Add("Torch", c => { Room(c); Torch(c); });
            Add("Skeleton", c => { Room(c); Child(Child(c, "Skeleton", Vector3.zero), "Skull", new Vector3(0, 0.3f, 1)).AddComponent<RotateAround>(); });
            Add("Chopper", c => { Room(c); Blades(c); });
            Add("ChopperNoFloor", c => { BackWall(c); Blades(c); });
            Add("Gate", c => { Room(c); Gate(c); });
            Add("Button", c => { Room(c); Button(c); });
            Add("Potion", c => { Room(c); Child(c, "Bottle", new Vector3(0, 0.3f, 0.4f)).tag = "Bottle"; });
            Add("Breakable", c => { BackWall(c); Breakable(c); });
            Add("Spikes", c => { Room(c); Spikes(c); });
            Add("FloorWithHint", c => { Room(c); Hint(c); });
            Add("MovingPlatform", c => { BackWall(c); MovingPlatform(c); });
            Add("WoodFloor", c => { BackWall(c); WoodFloor(c); });
            Add("Treasure", c => { Room(c); Treasure(c); });
            // The builder adds nothing, so this prefab is an empty object. Add names it by the
            // last path segment: LastIndexOf('/') is 15, so Substring(16) gives "Blood". For a
            // name without '/', LastIndexOf gives -1 and the whole name is kept.
            Add("Particles/Blood/Blood", c => { });
        }

        static void Add(string name, System.Action<GameObject> build) =>
            Engine.RegisterPrefab(name, () =>
            {
                GameObject cell = new GameObject(name.Substring(name.LastIndexOf('/') + 1));
                build(cell);
                return cell;
            });

        /// <summary>
        /// The parent is set before localPosition, so the offset is measured in the parent's space
        /// rather than the world's.
        /// </summary>
        public static GameObject Child(GameObject parent, string name, Vector3 local)
        {
            GameObject child = new GameObject(name);
            child.transform.parent = parent.transform;
            child.transform.localPosition = local;
            return child;
        }

        /// <summary>
        /// The collider is centred on the child's origin, so callers that need it elsewhere
        /// (Blades, MovingPlatform) move its center afterwards. trigger false makes a solid box.
        /// </summary>
        static GameObject Box(GameObject parent, string name, Vector3 local, Vector3 size, bool trigger = false)
        {
            GameObject child = Child(parent, name, local);
            BoxCollider box = child.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return child;
        }

        /// <summary>
        /// Breakable, MovingPlatform and WoodFloor skip Room and build their own slab, because
        /// theirs needs extra components or a different height.
        /// </summary>
        static void Room(GameObject cell)
        {
            Box(cell, "floor", new Vector3(0, -0.1f, 0), new Vector3(Width, 0.2f, 2));
            BackWall(cell);
        }

        /// <summary>Behind the character at head height, so that CanFinishLevel holds only at an exit.</summary>
        static void BackWall(GameObject cell) => Box(cell, "BackWall", new Vector3(0, 1.5f, 1.6f), new Vector3(Width, 3, 0.4f));

        /// <summary>The slab runs on into the scene past z 10, where the walk out ends the level.</summary>
        static void Exit(GameObject cell)
        {
            // Centre z 5 and depth 12 give z -1..11. The front edge matches an ordinary slab's,
            // which spans z -1..1, but this one runs on behind it. The Door child has no collider.
            Box(cell, "floor", new Vector3(0, -0.1f, 5), new Vector3(Width, 0.2f, 12));
            Child(cell, "Door", Vector3.zero);
        }

        static void Decoration(GameObject cell)
        {
            GameObject decoration = Child(cell, "Decoration", new Vector3(0, 1, 1.2f));
            decoration.AddComponent<RandomDecoration>();
            // Both ornaments start with their Renderer disabled, so none shows unless a script
            // enables one.
            for (int i = 0; i < 2; i++) Child(decoration, "Ornament" + i, Vector3.zero).AddComponent<Renderer>().enabled = false;
        }

        static void Pillar(GameObject cell)
        {
            GameObject pillar = Child(cell, "Pillar", new Vector3(0, 0, 1));
            PlatformConfig config = pillar.AddComponent<PlatformConfig>();
            config.PlatformNode = pillar.transform;
            config.OptionalItemsNode = Child(pillar, "Optional", Vector3.zero).transform;
            for (int i = 0; i < 3; i++) Child(config.OptionalItemsNode.gameObject, "Item" + i, Vector3.zero);
        }

        static void Torch(GameObject cell)
        {
            GameObject torch = Child(cell, "Torch", new Vector3(0, 2, 1.3f));
            torch.AddComponent<RandomChild>();
            for (int i = 0; i < 3; i++) Child(torch, "Flame" + i, Vector3.zero).AddComponent<Renderer>();
        }

        /// <summary>The blade rests at z 5 behind the wall; its edge (z -2.5..7.5 around it) reaches
        /// the character's plane only while BladeBehaviour attacks.</summary>
        static void Blades(GameObject cell)
        {
            GameObject blade = Child(cell, "Blade", new Vector3(0, 1, 5));
            GameObject edge = Box(blade, "Edge", Vector3.zero, new Vector3(0.3f, 2, 10), true);
            // Box centred the collider on the blade, so the centre is shifted here. With the blade
            // at z 5, the edge covers z 2.5..12.5 in the cell while at rest.
            edge.GetComponent<BoxCollider>().center = new Vector3(0, 0, 2.5f);
            edge.AddComponent<KillWithTriggerOrCollision>();
            blade.AddComponent<BladeBehaviour>().Blades = new[] { edge.transform };
            // A separate trigger across the full cell width, over the character's path at y 0..2
            // and z -0.5..0.5, carrying BladeCrossSnapshopt.
            Box(cell, "BladeCross", new Vector3(0, 1, 0), new Vector3(Width, 2, 1), true).AddComponent<BladeCrossSnapshopt>();
        }

        static void Gate(GameObject cell)
        {
            GameObject gate = Box(cell, "Gate", new Vector3(0, 1.4f, 0), new Vector3(0.2f, 2.8f, 2));
            gate.AddComponent<Rigidbody>().isKinematic = true;
            gate.AddComponent<Gate>();
        }

        static void Button(GameObject cell)
        {
            cell.AddComponent<InitButton>();
            // The plate is a 0.6-square trigger from y 0.1 to 0.2, resting above the slab top at y
            // 0. InitButton sits on the cell root, not on the plate.
            GameObject button = Box(cell, "Button", new Vector3(0, 0.15f, 0), new Vector3(0.6f, 0.1f, 0.6f), true);
            button.AddComponent<Rigidbody>().isKinematic = true;
            button.AddComponent<ButtonTrigger>();
        }

        static void Breakable(GameObject cell)
        {
            // The same slab as Room's, but on its own kinematic body with BreakableFloor. The two
            // debris pieces start hidden at slab height.
            GameObject floor = Box(cell, "floor", new Vector3(0, -0.1f, 0), new Vector3(Width, 0.2f, 2));
            floor.AddComponent<Rigidbody>().isKinematic = true;
            floor.AddComponent<BreakableFloor>();
            GameObject debris = Child(cell, "Debris", new Vector3(0, -0.1f, 0));
            for (int i = 0; i < 2; i++) Child(debris, "Piece" + i, Vector3.zero).AddComponent<Renderer>().enabled = false;
        }

        static void Spikes(GameObject cell) =>
            Box(cell, "Spikes", new Vector3(0, 0.25f, 0), new Vector3(1, 0.5f, 1), true).AddComponent<SpikeBehaviour>();

        static void Hint(GameObject cell)
        {
            // The hint area is a trigger on the cell root itself, spanning y 0..2 and z -0.5..0.5
            // across the cell width.
            BoxCollider area = cell.AddComponent<BoxCollider>();
            area.center = new Vector3(0, 1, 0);
            area.size = new Vector3(Width, 2, 1);
            area.isTrigger = true;
            HelpText help = cell.AddComponent<HelpText>();
            help.Automatic = true;
            help.Skin = new GUISkin { customStyles = new[] { new GUIStyle { name = "PlainText" } } };
            help.ShowWhileVisible = Child(cell, "Sign", new Vector3(0, 2, 1));
            help.ShowWhileHidden = Child(cell, "SignHidden", new Vector3(0, 2, 1));
            cell.AddComponent<InitHint>();
        }

        static void MovingPlatform(GameObject cell)
        {
            GameObject platform = Box(cell, "floor", Vector3.zero, new Vector3(Width, 0.2f, 2));
            // Room's slab object sits at y -0.1, but this object sits at the cell origin and only
            // its collider is lowered. The slab still spans y -0.2..0, while its top stays at the
            // object's own position.
            platform.GetComponent<BoxCollider>().center = new Vector3(0, -0.1f, 0);
            platform.AddComponent<Rigidbody>().isKinematic = true;
            platform.AddComponent<MovingPlatformBehaviour>();
            Child(cell, "WallCrack", new Vector3(0, 0, 1.3f));
        }

        static void WoodFloor(GameObject cell)
        {
            cell.AddComponent<InitWoodFloor>();
            // The Wood child sits 1 up, so its slab spans y 0.8..1.0 in the cell; BackWall adds no
            // ground slab beneath it.
            GameObject wood = Child(cell, "Wood", new Vector3(0, 1, 0));
            Box(wood, "floor", new Vector3(0, -0.1f, 0), new Vector3(Width, 0.2f, 2));
        }

        static void Treasure(GameObject cell)
        {
            GameObject chest = Child(cell, "Treasure", new Vector3(0, 0, 0.4f));
            chest.tag = "Treasure";
            chest.AddComponent<Treasure>();
            chest.AddComponent<Animator>();
            Child(chest, "coins", new Vector3(0, 0.3f, 0)).AddComponent<Renderer>();
        }
    }
}
