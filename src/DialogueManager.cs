/*
 * Runs one Ink story at a time as on-screen dialogue. EnterDialogue loads a story and shows its
 * first line; each later submit press either finishes the line being typed or continues the story.
 * Every continued line first goes through ParseTags, which can fade the camera, play or resume a
 * timeline, realign the box, or open and query the clue log. Then the speaker name and any
 * parenthesised prefix are stripped, and the text is typed out. The story, actor list, director
 * and the isWriting and animationIsPlaying flags are shared state that decide what the next press
 * does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using TMPro;
using Ink.Runtime;
using System.Linq;

//This script should be a static class or a singleton.
//It's a singleton.
public class DialogueManager : MonoBehaviour
{
    [Header("Dialogue UI")]
    public GameObject dialoguePanel;

    private TextMeshProUGUI dialogueName;
    /// <summary>
    /// Found in Start as the first TextMeshProUGUI under the panel.
    /// </summary>
    private TextMeshProUGUI dialogueText;
    private Vector3 panelOriginPos;
    /// <summary>
    /// The layout group and portraits live on the panel's parent: Start reads children 0 and 2 of
    /// that parent as the left and right portrait Images.
    /// </summary>
    private HorizontalLayoutGroup dialogueParentLayoutGroup;
    private Image leftPortrait;
    private Image rightPortrait;
    private bool enablePortrait = false;

    [Header("Choices UI")]
    public GameObject choiceParent;
    /// <summary>
    /// Button i sends Ink choice index i. The list must hold at least as many buttons as the story
    /// ever offers choices, or DisplayChoices shows none.
    /// </summary>
    public List<GameObject> choices;
    private List<TextMeshProUGUI> choicesText;

    [SerializeField] private CameraFade camFade;

    /// <summary>
    /// World point that the choice box tracks every frame while it is open.
    /// </summary>
    [SerializeField] private Transform playerDialogueSpot;

    private PlayableDirector director;

    //if multiple stories exist, then the list will reside here.
    private static Story story;

    private List<string> tags;

    /// <summary>
    /// Speakers for the current conversation, matched by characterName against the text before the
    /// colon in each line.
    /// </summary>
    private List<Actors> actorList = new List<Actors>();

    /// <summary>
    /// True while TypeSentence runs; a press at that time completes the line instead of advancing
    /// the story.
    /// </summary>
    private bool isWriting = false;
    /// <summary>
    /// Full text of the line being typed, kept so that a skip can show all of it at once.
    /// </summary>
    private string currentSentence;

    public bool dialogueIsPlaying { get; private set; }
    /// <summary>
    /// Set by an Action tag and cleared by AdvanceDialogue(true) or by the next line that has text;
    /// while it is true, presses do not advance the story.
    /// </summary>
    public bool animationIsPlaying { get; private set; }
    /// <summary>
    /// Handle of the running TypeSentence, so that a skip stops exactly that coroutine.
    /// </summary>
    private Coroutine typingTexts;

    /// <summary>
    /// Seconds waited after each visible character.
    /// </summary>
    [SerializeField] private float typingTextSpeed;

    [SerializeField] private TextAsset loadGlobalJSON;

    /// <summary>
    /// Global Ink variable store, created only when loadGlobalJSON is set; GetVariableState and
    /// SetVariableState require it.
    /// </summary>
    private DialogueVariable dialogueVariable;

    public static DialogueManager Instance { get; private set; }

    [SerializeField] private CLO_Display_Short clueDialogue;
    /// <summary>
    /// Clue selected in the clue log, refreshed every frame while the log is visible and written
    /// into the story by a Clue: Check tag.
    /// </summary>
    private ClueLogObject cloGet;
    /// <summary>
    /// Set by SubmitPressed and consumed by GetSubmitPressed.
    /// </summary>
    private bool isPressed = false;

    private void Awake()
    {
        if (Instance != null)
        {
            Debug.LogWarning("This is a singleton, there shouldn't be more than one. Yet there's another...");
        }
        // A later instance still replaces Instance after the warning, so the last one to wake is
        // the one in use.
        Instance = this;

        if (loadGlobalJSON)
        {
            dialogueVariable = new DialogueVariable(loadGlobalJSON);
        }
    }

    
    void Start()
    {
        dialogueIsPlaying = false;
        dialoguePanel.SetActive(false);
        dialogueText = dialoguePanel.GetComponentInChildren<TextMeshProUGUI>();
        panelOriginPos = dialoguePanel.transform.position; //Not sure if needed to convert it into viewpoint version

        var dialoguePanelParent = dialoguePanel.transform.parent;
        dialogueParentLayoutGroup = dialoguePanelParent.GetComponent<HorizontalLayoutGroup>();
        leftPortrait = dialoguePanelParent.GetChild(0).GetComponent<Image>();
        rightPortrait = dialoguePanelParent.GetChild(2).GetComponent<Image>();

        choicesText = new List<TextMeshProUGUI>();

        int i = 0;
        //index = index of current choice on the ink.
        foreach (GameObject choice in choices)
        {
            TextMeshProUGUI text = choice.GetComponentInChildren<TextMeshProUGUI>();
            Button button = choice.GetComponent<Button>();
            // index copies i so that each listener keeps its own value; capturing i itself would
            // make every button send the final count.
            var index = i;

            choicesText.Add(text);
            button.onClick.AddListener(() =>
            {
                this.MakeChoice(index);
            });
            ++i;
            // Buttons stay hidden until DisplayChoices shows the ones the current choices need.
            choice.SetActive(false);
        }

        tags = new List<string>();

        if (!camFade)
        {
            // When no CameraFade is assigned, one is added here so that Fade tags always have a
            // target.
            camFade = gameObject.AddComponent<CameraFade>();
        }
    }

    void Update()
    {
        if (!dialogueIsPlaying)
        {
            return;
        }

        // Reading the press clears it, so one press advances at most one step.
        if (GetSubmitPressed())
        {
            AdvanceDialogue();
        }

        if (choiceParent.activeSelf)
        {
            // Re-projected every frame so the choice box follows the player spot while the camera
            // moves.
            SetChoicePosition(playerDialogueSpot.position);
        }

        if (clueDialogue && clueDialogue.GetCLVisibleStatus)
        {
            cloGet = clueDialogue.GetSelectedCLO();
        }
    }

    public void SetDialoguePosition(Vector3 position)
    {
        Debug.Log(position);
        // Converts the world point to screen pixels and moves the panel's parent, so the portraits
        // move along with the text box.
        var pos = UnityEngine.Camera.main.WorldToScreenPoint(position);
        Debug.Log("New: " + pos);
        dialoguePanel.transform.parent.transform.position = pos;
    }

    public void EnterDialogue(TextAsset inkJSON)
    {
        // Each call builds a fresh Story, replacing the previous one, and shows the first line at
        // once.
        story = new Story(inkJSON.text);
        dialogueIsPlaying = true;
        dialoguePanel.SetActive(true);

        if (dialogueVariable != null)
        {
            // Global variables stay synced with this story until FinishDialogue stops listening.
            dialogueVariable.StartListening(story);
        }

        AdvanceDialogue();
    }

    public void EnterDialogue(TextAsset inkJSON, List<Actors> actorList)
    {
        // Stores the caller's list itself rather than a copy, so FinishDialogue's Clear also
        // empties that list.
        this.actorList = actorList;
        EnterDialogue(inkJSON);
    }
    
    public void EnterDialogue(TextAsset inkJSON, List<Actors> actorList, PlayableDirector director)
    {
        //for animation-involved dialogue
        this.director = director;
        EnterDialogue(inkJSON, actorList);
    }

    private void AdvanceDialogue()
    {
        if(isWriting)
        {
            // A press during typing stops the typing and shows the whole line and its choices.
            isWriting = false;
            StopCoroutine(typingTexts);
            dialogueText.text = currentSentence;
            DisplayChoices();
            return;
        } else if (animationIsPlaying)
        {
            // While a timeline Action runs, presses are ignored.
            return;
        } else if(story.canContinue)
        {
            // While the clue log is open, the story does not continue.
            if (clueDialogue && clueDialogue.GetCLVisibleStatus)
            {
                return;
            }

            currentSentence = story.Continue();
            // Tags run before the text is shown, so a Fade or Action takes effect together with
            // its line.
            ParseTags();

            string characterName = "";

            // "Guard: Halt" gives characterName "Guard" and the sentence " Halt"; only the first
            // colon splits the line.
            if (currentSentence.Contains(":"))
            {
                int index = currentSentence.IndexOf(":"); //index of delineator
                characterName = currentSentence.Substring(0, index); //name of charater
                currentSentence = currentSentence.Substring(index + 1); //sentence
            }

            // Splitting at the first two parentheses turns "(wave) Hello" into "", "wave" and
            // " Hello", so element 2 is the text after the closing parenthesis. Only a leading pair
            // is stripped; a lone parenthesis or one after the text stays as written.
            string[] dialogue = currentSentence.Split(new char[] { '(', ')' }, 3);
            if (dialogue.Length > 2 && string.IsNullOrWhiteSpace(dialogue[0]))
            {
                currentSentence = dialogue[2];
            }

            // Empty or whitespace lines are skipped by advancing again. While an animation plays,
            // nothing is typed and the story waits for AdvanceDialogue(true).
            if (string.IsNullOrWhiteSpace(currentSentence))
            {
                if (!animationIsPlaying)
                {
                    AdvanceDialogue();
                    return;
                }
            }
            else
            {
                // Any line with text clears the animation wait, even one whose own tags just
                // started an Action.
                animationIsPlaying = false;

                // The box moves to a speaker's dialogueBox point only when a listed actor's name
                // matches exactly; otherwise it stays where it was.
                if (actorList.Count > 0)
                {
                    Actors thisActor = null;
                    foreach (Actors actor in actorList)
                    {
                        if (actor.characterName.Equals(characterName))
                        {
                            thisActor = actor;
                            break;
                        }
                    }

                    if (thisActor)
                    {
                        SetDialoguePosition(thisActor.dialogueBox.position);
                    }
                }

                typingTexts = StartCoroutine(TypeSentence(currentSentence));
                // With no choices, this hides the choice box now. When choices exist, they appear
                // only after typing finishes or is skipped.
                if (story.currentChoices.Count.Equals(0))
                {
                    DisplayChoices();
                }
            }
        }
        else
        {
            // The story has no more content, so the dialogue closes.
            StartCoroutine(FinishDialogue());
        }
    }

    internal void AdvanceDialogue(bool isAnimationFinished)
    {
        // Timeline callers pass true to clear the animation wait before advancing.
        animationIsPlaying = !isAnimationFinished;
        AdvanceDialogue();
    }

    private IEnumerator FinishDialogue()
    {
        // Teardown begins after the next fixed update.
        yield return new WaitForFixedUpdate();

        if (dialogueVariable != null)
        {
            dialogueVariable.StopListening(story);
        }

        Debug.Log("Ends!!");
        dialogueIsPlaying = false;
        dialoguePanel.SetActive(false);
        dialogueText.text = "";

        if (actorList.Count > 0)
        {
            actorList.Clear();
        }
        if (director)
        {
            director = null;
        }
    }

    internal void CallFinishDialogue()
    {
        StartCoroutine(FinishDialogue());
    }

    /// <summary>
    /// Rich-text tags are buffered and appended whole, so TextMeshPro never shows half a tag. For
    /// "&lt;b&gt;Hi&lt;/b&gt;" it appends "&lt;b&gt;", then H and i with a typingTextSpeed wait
    /// after each, then "&lt;/b&gt;". Characters inside a tag cost one frame each but no wait.
    /// </summary>
    private IEnumerator TypeSentence(string sentence)
    {
        isWriting = true;
        dialogueText.text = "";
    
        bool stringBracket = false;
        string bracket = "";

        foreach (char letter in sentence.ToCharArray())
        {
            if (letter.Equals('<'))
            {
                stringBracket = true;
                bracket += letter.ToString();
                continue;
            }
            else if (letter.Equals('>'))
            {
                stringBracket = false;
                bracket += letter.ToString();
                dialogueText.text += bracket;
                bracket = "";
                continue;
            }
            else if (stringBracket)
            {
                bracket += letter.ToString();
                yield return null;
            }
            else
            {
                dialogueText.text += letter.ToString();

                yield return new WaitForSeconds(typingTextSpeed);
            }
        }

        // Choices are shown only after the last character has been typed.
        DisplayChoices();
        isWriting = false;

        yield return null;
    }

    public void SetChoicePosition(Vector3 position)
    {
        Vector3 pos = UnityEngine.Camera.main.WorldToScreenPoint(position);
        choiceParent.transform.position = pos;
    }

    private void DisplayChoices()
    {
        List<Choice> currentChoices = story.currentChoices;

        // When the story offers more choices than there are buttons, nothing is shown and the
        // choice box keeps its previous state.
        if (currentChoices.Count > choices.Count)
        {
            Debug.Log("I haven't added it yet, but should instantiate some since we only have some");
            return;
        }

        bool isChoicesDisplayed = false;
        int i = 0;
        // With 2 choices and 3 buttons, buttons 0 and 1 get text and button 2 is hidden.
        foreach (Choice choice in currentChoices)
        {
            choices[i].gameObject.SetActive(true);
            choicesText[i].text = choice.text;
            ++i;
            isChoicesDisplayed = true;
        }

        for (int j = i; j < choices.Count; j++)
        {
            choices[j].gameObject.SetActive(false);
        }

        if (isChoicesDisplayed)
        {
            SetChoicePosition(playerDialogueSpot.position);
            choiceParent.SetActive(true);
            StartCoroutine(SelectFirstChoice());
        } else
        {
            choiceParent.SetActive(false);
        }
    }

    private IEnumerator SelectFirstChoice()
    {
        // Clears the selection and waits until the end of the frame before selecting button 0, so
        // that keyboard and gamepad navigation starts on the newly shown buttons.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        yield return new WaitForEndOfFrame();
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(choices[0].gameObject);
    }

    public void MakeChoice(int choiceIndex)
    {
        story.ChooseChoiceIndex(choiceIndex);
        // Drops any pending press so that the submit which clicked this button is not read again
        // by Update as another advance.
        RegisterSubmit();
        AdvanceDialogue();
    }

    private void ParseTags()
    {
        // Each tag is read as "key: value"; "Fade: In" gives the key Fade and the value In after
        // trimming. A tag with no colon, or more than one, is logged and skipped.
        tags = story.currentTags;

        foreach (string str in tags)
        {
            string[] pairValue = str.Split(':');
            if(pairValue.Length != 2)
            {
                Debug.LogError("Sike! We didn't talk about more than name and value!");
                continue;
            }

            string key = pairValue[0].Trim();
            string value = pairValue[1].Trim();

            switch (key)
            {
                // Type tags are accepted and ignored.
                case "Type":
                    break;
                case "Fade":
                    if (value.Equals("In"))
                    {
                        camFade.FadeIn();
                    }
                    else if (value.Equals("Out"))
                    {
                        camFade.FadeOut();
                    } else
                    {
                        Debug.LogWarning(value + " is not the proper command for " + key);
                    }
                    // The line then shows as any other; a Fade line with no text moves on at once
                    // through AdvanceDialogue's blank-line step.
                    break;
                case "Action":
                    if (!director)
                    {
                        break;
                    }

                    // A director paused by DialogueTimelineCheck stays Playing with speed 0.
                    // Setting the speed back to 1 resumes it, and Play starts a director that was
                    // stopped.
                    if (director.state.Equals(PlayState.Playing)) //i knew it
                    {
                        if(director.playableGraph.GetRootPlayable(0).GetSpeed().Equals(0))
                        {
                            director.playableGraph.GetRootPlayable(0).SetSpeed(1);
                        }
                    }
                    director.Play();    //if already began, it should go on.
                    // Blocks presses until the timeline calls AdvanceDialogue(true) or a line with
                    // text arrives.
                    animationIsPlaying = true;
                    break;
                case "Align":
                    // Right anchors the box to the right, Left anchors it to the left, and any
                    // other value centres it. The portrait on the matching side shows only when
                    // enablePortrait is set; otherwise both portraits are hidden.
                    if (value.Equals("Right"))
                    {
                        if (enablePortrait)
                        {
                            leftPortrait.gameObject.SetActive(false);
                            rightPortrait.gameObject.SetActive(true);
                        }
                        dialogueParentLayoutGroup.childAlignment = TextAnchor.UpperRight;
                    }
                    else
                    {
                        if (enablePortrait)
                        {
                            leftPortrait.gameObject.SetActive(true);
                            rightPortrait.gameObject.SetActive(false);
                        }

                        if (value.Equals("Left"))
                        {
                            dialogueParentLayoutGroup.childAlignment = TextAnchor.UpperLeft;
                        } else
                        {
                            dialogueParentLayoutGroup.childAlignment = TextAnchor.UpperCenter;
                        }
                    }
                    if (!enablePortrait)
                    {
                        leftPortrait.gameObject.SetActive(false);
                        rightPortrait.gameObject.SetActive(false);
                    }
                    break;
                case "Clue":
                    if (!clueDialogue)
                    {
                        Debug.LogError("Sike! No object and apparently idk how to instantiate as for now so...");
                        break;
                    }

                    if (value.Equals("Toggle"))
                    {
                        clueDialogue.SetClueLogVisible(true);
                    } else if (value.Equals("Check"))
                    {
                        // Logs the global clueName value, then sets the story's clueName to the
                        // keyName of the clue last selected in the log.
                        Debug.Log(GetVariableState(nameof(DialogueLabel.clueName)));

                        story.variablesState[nameof(DialogueLabel.clueName)] = cloGet.keyName;
                    }
                    break;
                default:
                    Debug.LogWarning(key + " has no handle.");
                    break;
            }
        }
    }

    //sumbit with a new input system
    public void SubmitPressed(InputAction.CallbackContext context)
    {
        // performed sets the flag and canceled clears it. Holding the key does not trigger again,
        // because the first read clears the flag.
        if (context.performed)
        {
            isPressed = true;
        } else if (context.canceled)
        {
            isPressed = false;
        }
    }

    public bool GetSubmitPressed()
    {
        // Reading resets the flag, so each press is consumed by whichever caller reads it first.
        bool result = isPressed;
        isPressed = false;
        return result;
    }

    private void RegisterSubmit()
    {
        isPressed = false;
    }

    //Global variable manager

    public Ink.Runtime.Object GetVariableState(string variableName)
    {
        Ink.Runtime.Object variableValue = null;
        // An unknown name leaves the result null, which is logged as a warning and returned.
        dialogueVariable.variables.TryGetValue(variableName, out variableValue);
        if (!variableValue)
        {
            Debug.LogWarning("Ink Variable was found to be null: " + variableName);
        }
        return variableValue;
    }

    public void SetVariableState(string variableName, Ink.Runtime.Object variableValue)
    {
        // Only names already in the global store are replaced; any other name is logged and
        // ignored.
        if (dialogueVariable.variables.ContainsKey(variableName))
        {
            dialogueVariable.variables.Remove(variableName);
            dialogueVariable.variables.Add(variableName, variableValue);
        } else
        {
            Debug.LogWarning("Tried to update variable that wasn't initialized by globals.ink: " + variableName);
        }
    }
}
