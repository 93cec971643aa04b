// Global variables shared by every story; DialogueVariable loads them from globals.json.
VAR clueName = ""
