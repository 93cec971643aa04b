/*
 * The command loop: each line is input as the Input System would deliver it, time passing, the
 * editor's hand (goto, menu) or a look at the screen (show). Input, clicks and calls arrive within
 * a frame, so one frame is ticked after each. A wrong line prints an error and play goes on.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public partial class Commands
{
    private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    private readonly GameScene scene;
    private bool moving;

    public Commands(GameScene scene)
    {
        this.scene = scene;
        // As in Unity, the scene's first frame runs before the player can do anything.
        Engine.Tick();
    }

    partial void ShowDialogue(StringBuilder text);

    public void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        try
        {
            CharaMove player = scene["Player"].GetComponent<CharaMove>();
            switch (words[0])
            {
                case "move": Move(player, new Vector2(Number(words[1]), Number(words[2]))); break;
                case "jump": Press(words[1], player.JumpInput); break;
                case "attack": Press(words[1], player.ExecuteAttack); break;
                case "dash": Press(words[1], player.ExecuteDash); break;
                case "submit": Press(words[1], context =>
                {
                    Find("DialogueManager").GetComponent<DialogueManager>().SubmitPressed(context);
                    // The UI input module sends the same press to the selected button before the scripts' Update.
                    GameObject selected = EventSystem.current.currentSelectedGameObject;
                    if (context.performed && selected != null && selected.activeInHierarchy) selected.GetComponent<Button>()?.onClick.Invoke();
                }); break;
                case "wait": Engine.Run(Number(words[1])); break;
                case "goto": scene["Player"].transform.position = new Vector3(Number(words[1]), Number(words[2])); break;
                case "click":
                    if (!Find(words[1]).activeInHierarchy) throw new ArgumentException(words[1] + " is not shown");
                    Find(words[1]).GetComponent<Button>().onClick.Invoke();
                    Engine.Tick();
                    break;
                case "call":
                    Invoke(words[1], m => m.Name == words[2], words.Skip(3).ToArray());
                    Engine.Tick();
                    break;
                case "menu":
                    string label = string.Join(" ", words.Skip(2));
                    Invoke(words[1], m => m.GetCustomAttributes<ContextMenu>().Any(c => c.menuItem == label), new string[0]);
                    break;
                case "show": Show(); break;
                default: throw new ArgumentException("unknown command");
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("Error: " + line + ": " + (e is TargetInvocationException ? e.InnerException : e).Message);
        }
    }

    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    private static InputAction.CallbackContext Context(InputActionPhase phase, object value) => new InputAction.CallbackContext(phase, value);

    /// <summary>A Vector2 action: started and performed with the value, canceled with zero.</summary>
    private void Move(CharaMove player, Vector2 value)
    {
        if (value == Vector2.zero)
        {
            if (moving) player.MoveInput(Context(InputActionPhase.Canceled, Vector2.zero));
        }
        else
        {
            if (!moving) player.MoveInput(Context(InputActionPhase.Started, value));
            player.MoveInput(Context(InputActionPhase.Performed, value));
        }
        moving = value != Vector2.zero;
        Engine.Tick();
    }

    /// <summary>A button action: a press sends started then performed, a release canceled.</summary>
    private static void Press(string how, Action<InputAction.CallbackContext> callback)
    {
        if (how == "press")
        {
            callback(Context(InputActionPhase.Started, 1f));
            callback(Context(InputActionPhase.Performed, 1f));
        }
        else if (how == "release") callback(Context(InputActionPhase.Canceled, 0f));
        else throw new ArgumentException("press or release");
        Engine.Tick();
    }

    private GameObject Find(string name) =>
        scene.objects.TryGetValue(name, out GameObject go) ? go
        : Engine.Objects.FirstOrDefault(o => o.name == name) ?? throw new ArgumentException("no object " + name);

    /// <summary>Calls the matching method, with the words parsed to its parameters, on each
    /// component of the object that has one.</summary>
    private void Invoke(string name, Func<MethodInfo, bool> match, string[] args)
    {
        int calls = 0;
        foreach (Component component in Find(name).GetComponents<Component>())
        {
            MethodInfo method = component.GetType().GetMethods(Members)
                .FirstOrDefault(m => match(m) && m.GetParameters().Length == args.Length);
            if (method == null) continue;
            object[] values = method.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i])
                : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            method.Invoke(component, values);
            calls++;
        }
        if (calls == 0) throw new ArgumentException("no such method on " + name);
    }

    private void Show()
    {
        StringBuilder text = new StringBuilder();
        text.AppendLine("HP bar " + scene["HPBar"].GetComponent<Image>().fillAmount.ToString("F2", CultureInfo.InvariantCulture));
        foreach (GameObject go in scene.shown)
            text.AppendLine(go.name + " " + go.transform.position + (go.transform.parent != null ? "" : go.transform.localScale.x < 0 ? " facing left" : " facing right")
                + (go.activeInHierarchy ? " active" : " inactive"));
        foreach (GameObject go in scene.shown.Append(scene["FadePanel"]))
        {
            Animator anim = go.GetComponent<Animator>();
            if (anim == null) continue;
            string[] state = new[] { anim.currentState }.Concat(anim.integers.Select(p => p.Key + "=" + p.Value))
                .Concat(anim.bools.Select(p => p.Key + "=" + p.Value)).Where(s => s != "").ToArray();
            if (state.Length > 0) text.AppendLine(go.name + " animator " + string.Join(" ", state));
        }
        text.AppendLine("Camera " + Camera.main.transform.position);
        ShowDialogue(text);
        Console.Write(text);
    }
}
