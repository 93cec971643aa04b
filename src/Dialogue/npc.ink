// The Elder's talk, started by a submit press near the Elder.
INCLUDE globals.ink

Elder: Welcome, traveller. #Type: NPC #Align: Left
Pelronor: Someone attacked the village last night. #Align: Right
Elder: (quietly) Then you must have found something. #Align: Left
* [Show a clue.]
    Elder: Show me what you found. #Clue: Toggle
    Elder: #Clue: Check
    { clueName == "knife":
        Elder: That <b>knife</b> belongs to the miller.
        Pelronor: Then I will start at the mill.
    - else:
        Elder: I cannot tell you anything about that.
    }
* [Not yet.]
    Pelronor: Not yet.
- Elder: Come back if you find anything else. #Align: Center
-> END
