// Stand-in for the game's def loading, start-up and map generation; it is not RimWorld. It reads
// the Defs XML of the stand-in, of the mod and of whoever writes defs, and makes a map from text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using RimWorld;
using UnityEngine;

namespace Verse
{
    public static class DefDatabase<T> where T : Def
    {
        public static IEnumerable<T> AllDefs => DefDatabase.all.OfType<T>();

        public static T GetNamed(string defName, bool errorOnFail = true)
        {
            T def = AllDefs.FirstOrDefault(d => d.defName == defName);
            if (def == null && errorOnFail)
            {
                Console.Error.WriteLine("Could not find a " + typeof(T).Name + " named " + defName);
            }
            return def;
        }
    }

    /// <summary>
    /// Reads defs from XML: an element per def named by its class, fields by name, li items,
    /// Class attributes, def references by defName, a~b ranges and (r,g,b) colours.
    /// </summary>
    public static class DefDatabase
    {
        public static List<Def> all = new List<Def>();
        private static List<Action> crossRefs = new List<Action>();

        public static void LoadXml(params string[] texts)
        {
            foreach (XElement element in texts.SelectMany(text => XDocument.Parse(text).Root.Elements()))
            {
                Type type = GenTypes.GetTypeInAnyAssembly(element.Name.LocalName);
                if (type == null || !typeof(Def).IsAssignableFrom(type))
                {
                    throw new InvalidDataException("No def class named " + element.Name.LocalName);
                }
                Def def = (Def)FromXml(element, type);
                all.RemoveAll(d => d.defName == def.defName && d.GetType() == type);
                all.Add(def);
            }
            crossRefs.ForEach(resolve => resolve());
            crossRefs.Clear();
            foreach (Type defOf in GenTypes.AllTypes.Where(t => t.IsDefined(typeof(DefOf), false)))
            {
                foreach (FieldInfo field in defOf.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    field.SetValue(null, all.Find(d => d.defName == field.Name && field.FieldType.IsInstanceOfType(d)));
                }
            }
        }

        private static void Read(XElement element, Type type, Action<object> set)
        {
            if (typeof(Def).IsAssignableFrom(type))
            {
                string defName = element.Value.Trim();
                crossRefs.Add(() => set(all.Find(d => d.defName == defName && type.IsInstanceOfType(d)) ?? throw new InvalidDataException("No " + type.Name + " named " + defName)));
            }
            else
            {
                set(FromXml(element, type));
            }
        }

        private static object FromXml(XElement element, Type type)
        {
            XAttribute classAttribute = element.Attribute("Class");
            if (classAttribute != null)
            {
                type = GenTypes.GetTypeInAnyAssembly(classAttribute.Value) ?? throw new InvalidDataException("No class named " + classAttribute.Value);
            }
            string text = element.Value.Trim();
            if (type == typeof(string))
            {
                return text;
            }
            if (type == typeof(Type))
            {
                return GenTypes.GetTypeInAnyAssembly(text) ?? throw new InvalidDataException("No class named " + text);
            }
            if (type == typeof(IntRange))
            {
                string[] ends = text.Split('~');
                return new IntRange(int.Parse(ends[0]), int.Parse(ends[ends.Length - 1]));
            }
            if (type == typeof(Color))
            {
                float[] parts = text.Trim('(', ')').Split(',').Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                return new Color(parts[0], parts[1], parts[2], parts.Length > 3 ? parts[3] : 1f);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type.IsPrimitive)
            {
                return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            object obj = Activator.CreateInstance(type, true);
            if (obj is IList list)
            {
                foreach (XElement li in element.Elements("li"))
                {
                    int index = list.Add(null);
                    Read(li, type.GetGenericArguments()[0], value => list[index] = value);
                }
                return list;
            }
            foreach (XElement child in element.Elements())
            {
                FieldInfo field = type.GetField(child.Name.LocalName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (field == null)
                {
                    throw new InvalidDataException(type.Name + " has no field named " + child.Name.LocalName);
                }
                Read(child, field.FieldType, value => field.SetValue(obj, value));
            }
            return obj;
        }
    }

    public static class GenTypes
    {
        /// <summary>
        /// The types of the stand-in and of every loaded assembly that builds on it.
        /// </summary>
        public static IEnumerable<Type> AllTypes => AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => a == typeof(Def).Assembly || a.GetReferencedAssemblies().Any(n => n.Name == typeof(Def).Assembly.GetName().Name))
            .SelectMany(a => a.GetTypes());

        public static Type GetTypeInAnyAssembly(string name) => AllTypes.FirstOrDefault(t => t.FullName == name) ?? AllTypes.FirstOrDefault(t => t.Name == name);
    }

    public static class PlayDataLoader
    {
        /// <summary>
        /// The mod's folder: the nearest folder above the running program that holds About/About.xml.
        /// </summary>
        public static string ModRoot
        {
            get
            {
                DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (dir != null && !File.Exists(Path.Combine(dir.FullName, "About", "About.xml")))
                {
                    dir = dir.Parent;
                }
                return dir?.FullName;
            }
        }

        /// <summary>
        /// Loads the mod's assemblies, then the stand-in's defs, the mod's Defs/, and the given
        /// files or folders.
        /// </summary>
        public static void LoadAllPlayData(params string[] paths)
        {
            foreach (string dll in Directory.GetFiles(Path.Combine(ModRoot, "Assemblies"), "*.dll"))
            {
                Assembly.Load(AssemblyName.GetAssemblyName(dll));
            }
            DefDatabase.all.Clear();
            IEnumerable<string> files = new[] { Path.Combine(ModRoot, "stubs", "Defs"), Path.Combine(ModRoot, "Defs") }.Concat(paths)
                .SelectMany(p => Directory.Exists(p) ? Directory.GetFiles(p, "*.xml", SearchOption.AllDirectories).OrderBy(f => f).ToArray() : new[] { p });
            DefDatabase.LoadXml(files.Select(File.ReadAllText).ToArray());
        }
    }

    public static class MapMaker
    {
        /// <summary>
        /// Starts a new game on a map made from text rows, the first row at the north edge:
        /// . ground, # wall, D closed door, d open door, C the caster (a player colonist),
        /// P another player pawn, E an enemy pawn, T a plant, B a flammable building, X the target,
        /// e an enemy pawn on the target.
        /// </summary>
        public static Map MakeMap(string[] rows, out Pawn caster, out IntVec3 target)
        {
            Map map = new Map(new IntVec3(rows.Max(r => r.Length), 1, rows.Length));
            Find.TickManager = new TickManager();
            Find.TickManager.maps.Add(map);
            Faction enemies = new Faction { name = "Enemy" };
            caster = null;
            target = IntVec3.Invalid;
            for (int row = 0; row < rows.Length; row++)
            {
                for (int x = 0; x < rows[row].Length; x++)
                {
                    char letter = rows[row][x];
                    IntVec3 cell = new IntVec3(x, 0, rows.Length - 1 - row);
                    int kind = "#DdCPETBe".IndexOf(letter);
                    if (letter == 'X' || letter == 'e')
                    {
                        target = cell;
                    }
                    if (kind < 0)
                    {
                        continue;
                    }
                    Thing thing = ThingMaker.MakeThing(DefDatabase<ThingDef>.GetNamed(new[] { "Wall", "Door", "Door", "Human", "Human", "Human", "Plant_Grass", "Shelf", "Human" }[kind]));
                    if (thing is Building_Door door)
                    {
                        door.Open = letter == 'd';
                    }
                    thing.SetFaction(letter == 'E' || letter == 'e' ? enemies : letter == 'C' || letter == 'P' ? Faction.OfPlayer : null);
                    GenSpawn.Spawn(thing, cell, map);
                    if (letter == 'C')
                    {
                        caster = (Pawn)thing;
                    }
                }
            }
            return map;
        }
    }
}
