// The scene at the camp, started when the player walks in; Action tags drive its timeline.
INCLUDE globals.ink

Captain: (whispering) Pelronor! Over here.
Pelronor: Captain? Why are we hiding?
Captain: <i>Quiet.</i> A patrol is coming.
Captain: #Action: Play
Captain: They are gone. We cross the river tonight.
* [I am ready.]
    Pelronor: I am ready.
* [What about the others?]
    Pelronor: What about the others?
    Captain: They will meet us at the <b>old mill</b>.
- Captain: #Fade: Out
Captain: #Action: Play
Captain: #Fade: In
-> END
