// The start: does the engine host's part. It builds the scene, runs frames of 1/60 s and reads
// commands from standard input, one a line (see README.md).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public class Host
{
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    public Host(string dataFolder)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.persistentDataPath = Directory.CreateDirectory(dataFolder).FullName;
        IronSource.Agent.videoReady = IronSource.Agent.videoShown = false;
        Engine.Reset();
        Scene.Build();
        Engine.Load();
    }

    public static void Main(string[] args)
    {
        var folder = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CRPC.SuperConfigurator.BUNDLE_IDENTIFIER);
        var host = new Host(folder);
        string line;
        while ((line = Console.ReadLine()) != null)
            host.Run(line);
    }

    public void Run(string line)
    {
        line = line.Trim();
        if (line == "" || line.StartsWith("#"))
            return;
        var rest = line;
        var command = Word(ref rest);
        try
        {
            switch (command)
            {
                case "frames":
                    for (int i = int.Parse(rest); i > 0; i--)
                        Engine.Step();
                    break;
                case "send":
                    Send(Find(ref rest), Word(ref rest), rest);
                    break;
                case "set":
                case "get":
                    var (owner, path) = (Find(ref rest), rest);
                    var (target, member) = Member(owner, ref rest);
                    if (command == "get")
                        Console.WriteLine(owner.name + "." + path.Replace(' ', '.') + " = " + Show(Value(member, target)));
                    else if (member is FieldInfo field)
                        field.SetValue(target, Parse(rest, field.FieldType));
                    else
                        ((PropertyInfo)member).SetValue(target, Parse(rest, ((PropertyInfo)member).PropertyType));
                    break;
                case "move":
                    Find(ref rest).transform.position = (Vector3)Parse(rest.Replace(' ', ','), typeof(Vector3));
                    break;
                case "collide":
                    var (a, b) = (Find(ref rest), Find(ref rest));
                    Message(a, "OnCollisionEnter", new Collision { gameObject = b, collider = b.GetComponent<Collider>() });
                    Message(b, "OnCollisionEnter", new Collision { gameObject = a, collider = a.GetComponent<Collider>() });
                    break;
                case "trigger":
                    var (area, entering) = (Find(ref rest), Find(ref rest));
                    Message(area, "OnTriggerEnter", entering.GetComponent<Collider>());
                    break;
                case "video":
                    if (rest == "watched")
                        IronSource.Agent.VideoWatched();
                    else
                        IronSource.Agent.videoReady = rest == "yes";
                    break;
                case "show":
                    foreach (var text in Engine.objects.SelectMany(o => o.GetComponents<UnityEngine.UI.Text>()))
                        Console.WriteLine(text.name + ": " + text.text + (text.gameObject.activeInHierarchy ? "" : " (hidden)"));
                    break;
                default:
                    Console.WriteLine("unknown command: " + command);
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
        }
    }

    static string Word(ref string rest)
    {
        var word = rest.Split(' ')[0];
        rest = rest.Substring(word.Length).Trim();
        return word;
    }

    /// <summary>Takes the scene object whose name starts the text (names may hold spaces), active or not.</summary>
    static GameObject Find(ref string rest)
    {
        var text = rest;
        var found = Engine.objects.Where(o => text == o.name || text.StartsWith(o.name + " ")).OrderByDescending(o => o.name.Length).FirstOrDefault()
            ?? throw new ArgumentException("unknown object: " + Word(ref text));
        rest = rest.Substring(found.name.Length).Trim();
        return found;
    }

    /// <summary>COMPONENT MEMBER, where MEMBER may be a path (parameters.actualTotalCash).</summary>
    static (object, MemberInfo) Member(GameObject owner, ref string rest)
    {
        var component = Word(ref rest);
        object target = component == "GameObject" ? owner : owner.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == component)
            ?? throw new ArgumentException("unknown component: " + component);
        var names = Word(ref rest).Split('.');
        MemberInfo member = null;
        foreach (var name in names)
        {
            if (member != null)
                target = Value(member, target) ?? throw new ArgumentException(member.Name + " is null");
            member = null;
            for (var t = target.GetType(); member == null && t != null; t = t.BaseType)
                member = t.GetMember(name, Members | BindingFlags.DeclaredOnly).FirstOrDefault(m => m is FieldInfo || m is PropertyInfo);
            if (member == null)
                throw new ArgumentException("unknown member: " + name);
        }
        return (target, member);
    }

    static object Value(MemberInfo member, object target) => member is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)member).GetValue(target);

    static void Send(GameObject owner, string method, string arg)
    {
        bool found = false;
        foreach (var c in owner.GetComponents<Component>())
        {
            var m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method &&
                (arg == "" ? x.GetParameters().All(p => p.IsOptional) : x.GetParameters().Length == 1));
            if (m == null)
                continue;
            found = true;
            var args = arg == "" ? m.GetParameters().Select(p => p.DefaultValue).ToArray() : new[] { Parse(arg, m.GetParameters()[0].ParameterType) };
            try
            {
                m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
        if (!found)
            Console.WriteLine("unknown method: " + method);
    }

    static void Message(GameObject owner, string message, object arg)
    {
        foreach (var c in owner.GetComponents<Component>())
            Engine.Send(c, message, arg);
    }

    /// <summary>A number, true/false, a word, x,y,z or the name of a scene object.</summary>
    static object Parse(string value, Type type)
    {
        if (type == typeof(Vector3))
        {
            var p = value.Split(',').Select(float.Parse).ToArray();
            return new Vector3(p[0], p[1], p[2]);
        }
        if (typeof(Object).IsAssignableFrom(type))
        {
            var go = Find(ref value);
            return type == typeof(GameObject) ? go : go.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
        }
        return type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type);
    }

    /// <summary>An object as its name, a list or array as its count.</summary>
    static string Show(object value) => value switch
    {
        null => "null",
        Object o => o ? o.name : "null",
        ICollection list => list.Count.ToString(),
        _ => value.ToString()
    };
}
