/*
 * Tracks keyboard state for key codes 0 to 255 in three 32-byte bit sets: keys held, keys newly
 * pressed and keys released. These are fed by stage keyDown and keyUp listeners that Initialize
 * installs, and Initialize must run before any other call. Pressed and released bits stay set
 * until Reset or ClearKeyStates, and ClearKeyStates also runs when the stage deactivates or gains
 * focus. On each key down, a registered callback fires when every key in its list is held and at
 * least one of those keys is newly pressed.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using flash.display;
using flash.events;
using flash.utils;

namespace engine.core
{
public class RxKeyboard : _root.Object
{
/// <summary>
/// Maps each callback delegate to its vector of key codes. Because the callback is the key,
/// registering the same delegate again replaces its key list.
/// </summary>
private static flash.utils.Dictionary s_handlers = new flash.utils.Dictionary(false);

private static PSGetMember s_rootGetter = new PSGetMember("root");

private static PSGetMember s_focusGetter = new PSGetMember("focus");

private static PSInvoke s_callbackInvoker = new PSInvoke(0);

public const uint KEY_BACKSPACE = 8;

public const uint KEY_TAB = 9;

public const uint KEY_NEWLINE = 10;

public const uint KEY_ENTER = 13;

public const uint KEY_SHIFT = 16;

public const uint KEY_CTRL = 17;

public const uint KEY_ALT = 18;

public const uint KEY_CAPSLOCK = 20;

public const uint KEY_ESC = 27;

public const uint KEY_SPACE = 32;

public const uint KEY_0 = 48;

public const uint KEY_1 = 49;

public const uint KEY_2 = 50;

public const uint KEY_3 = 51;

public const uint KEY_4 = 52;

public const uint KEY_5 = 53;

public const uint KEY_6 = 54;

public const uint KEY_7 = 55;

public const uint KEY_8 = 56;

public const uint KEY_9 = 57;

public const uint KEY_A = 65;

public const uint KEY_B = 66;

public const uint KEY_C = 67;

public const uint KEY_D = 68;

public const uint KEY_E = 69;

public const uint KEY_F = 70;

public const uint KEY_G = 71;

public const uint KEY_H = 72;

public const uint KEY_I = 73;

public const uint KEY_J = 74;

public const uint KEY_K = 75;

public const uint KEY_L = 76;

public const uint KEY_M = 77;

public const uint KEY_N = 78;

public const uint KEY_O = 79;

public const uint KEY_P = 80;

public const uint KEY_Q = 81;

public const uint KEY_R = 82;

public const uint KEY_S = 83;

public const uint KEY_T = 84;

public const uint KEY_U = 85;

public const uint KEY_V = 86;

public const uint KEY_W = 87;

public const uint KEY_X = 88;

public const uint KEY_Y = 89;

public const uint KEY_Z = 90;

public const uint KEY_SEMICOLON = 186;

public const uint KEY_EQUAL = 187;

public const uint KEY_COMMA = 188;

public const uint KEY_SUBTRACT = 189;

public const uint KEY_DECIMAL = 190;

public const uint KEY_DIVIDE = 191;

public const uint KEY_TILDA = 192;

public const uint KEY_LEFT_BRACKET = 219;

public const uint KEY_BACK_SLASH = 220;

public const uint KEY_RIGHT_BRACKET = 221;

public const uint KEY_QUOTE = 222;

public const uint KEY_NUMPAD0 = 96;

public const uint KEY_NUMPAD1 = 97;

public const uint KEY_NUMPAD2 = 98;

public const uint KEY_NUMPAD3 = 99;

public const uint KEY_NUMPAD4 = 100;

public const uint KEY_NUMPAD5 = 101;

public const uint KEY_NUMPAD6 = 102;

public const uint KEY_NUMPAD7 = 103;

public const uint KEY_NUMPAD8 = 104;

public const uint KEY_NUMPAD9 = 105;

public const uint KEY_NUMPAD_MULTIPLY = 106;

public const uint KEY_NUMPAD_ADD = 107;

public const uint KEY_NUMPAD_SUBTRACT = 109;

public const uint KEY_NUMPAD_DECIMAL = 110;

public const uint KEY_NUMPAD_DIVIDE = 111;

public const uint KEY_PAUSE = 19;

public const uint KEY_PAGE_UP = 33;

public const uint KEY_PAGE_DOWN = 34;

public const uint KEY_END = 35;

public const uint KEY_HOME = 36;

public const uint KEY_INSERT = 45;

public const uint KEY_DELETE = 46;

public const uint KEY_SCROLL_LOCK = 145;

public const uint KEY_ARROW_LEFT = 37;

public const uint KEY_ARROW_UP = 38;

public const uint KEY_ARROW_RIGHT = 39;

public const uint KEY_ARROW_DOWN = 40;

public const uint KEY_F1 = 112;

public const uint KEY_F2 = 113;

public const uint KEY_F3 = 114;

public const uint KEY_F4 = 115;

public const uint KEY_F5 = 116;

public const uint KEY_F6 = 117;

public const uint KEY_F7 = 118;

public const uint KEY_F8 = 119;

public const uint KEY_F9 = 120;

public const uint KEY_F10 = 121;

public const uint KEY_F11 = 122;

public const uint KEY_F12 = 123;

/// <summary>
/// Each bit set stores a key at byte key &gt;&gt; 3 and bit key &amp; 7. For example, KEY_A (65) is
/// byte 8 with mask 2.
/// </summary>
private static ByteArray s_keyDown;

private static ByteArray s_keyPressed;

private static ByteArray s_keyReleased;

/// <summary>
/// While true, IsDown, IsPressed and IsReleased report false. Events still update the bits, but
/// because IsPressed is false no handler callback fires.
/// </summary>
private static bool s_lock = false;

private static bool s_ignoreFocus = false;

public static void Initialize(Stage stage)
{
RxKeyboard.s_keyDown = new ByteArray();

RxKeyboard.s_keyDown.length = 32;

RxKeyboard.s_keyPressed = new ByteArray();

RxKeyboard.s_keyPressed.length = 32;

RxKeyboard.s_keyReleased = new ByteArray();

RxKeyboard.s_keyReleased.length = 32;

stage.addEventListener("keyDown",(System.Action<KeyboardEvent> )((@event) => RxKeyboard.OnKeyDown(@event)), false, 0, false);

stage.addEventListener("keyUp",(System.Action<KeyboardEvent> )((@event) => RxKeyboard.OnKeyUp(@event)), false, 0, false);

stage.addEventListener<Event>("deactivate",(System.Action<Event> )((e) =>
		{
			RxKeyboard.ClearKeyStates();
		}),false,0,false);

stage.addEventListener<Event>("focusIn",(System.Action<Event> )((e) =>
		{
			RxKeyboard.ClearKeyStates();
		}),false,0,false);
}

public static bool IsCharCodeNewLine(uint charCode)
{
return charCode == RxKeyboard.KEY_ENTER || charCode == RxKeyboard.KEY_NEWLINE;
}

/// <summary>
/// Clears all three bit sets, held keys included, so a key held across deactivation or a focus
/// change is no longer reported as down.
/// </summary>
public static void ClearKeyStates()
{
for (int i = 0; i < RxKeyboard.s_keyPressed.length; i++)
{
RxKeyboard.s_keyDown[i] = 0;

RxKeyboard.s_keyPressed[i] = 0;

RxKeyboard.s_keyReleased[i] = 0;
}
}

public static void Lock()
{
RxKeyboard.s_lock = true;
}

public static void Unlock()
{
RxKeyboard.s_lock = false;
}

public static void IgnoreFocus(bool state)
{
RxKeyboard.s_ignoreFocus = state;
}

public static bool IsDown(int key)
{
if (RxKeyboard.s_lock)
{
return false;
}

int index = key >> 3;

int mask = 1 << (key & 7);

var keys = RxKeyboard.s_keyDown;

return (keys[index] & mask) != 0;
}

public static bool IsPressed(int key)
{
if (RxKeyboard.s_lock)
{
return false;
}

int index = key >> 3;

int mask = 1 << (key & 7);

var keys = RxKeyboard.s_keyPressed;

return (keys[index] & mask) != 0;
}

public static bool IsReleased(int key)
{
if (RxKeyboard.s_lock)
{
return false;
}

int index = key >> 3;

int mask = 1 << (key & 7);

var keys = RxKeyboard.s_keyReleased;

return (keys[index] & mask) != 0;
}

/// <summary>
/// Clears only the pressed and released bits. Held keys keep their bits until keyUp or
/// ClearKeyStates.
/// </summary>
public static void Reset()
{
for (int i = 0; i < RxKeyboard.s_keyPressed.length; i++)
{
RxKeyboard.s_keyPressed[i] = 0;
}

for (int i = 0; i < RxKeyboard.s_keyReleased.length; i++)
{
RxKeyboard.s_keyReleased[i] = 0;
}
}

/// <summary>
/// Public, unlike the pressed and released setters, so other code can mark a key held or not held
/// without raising a pressed or released bit.
/// </summary>
public static void SetDownState(int key, bool state)
{
int index = key >> 3;

int mask = 1 << (key & 7);

ByteArray ba = RxKeyboard.s_keyDown;

int val = ba[index];

if (state)
{
val = val | mask;
}
else
{
val = val & ~mask;
}

ba[index] = val;
}

private static void SetPressedState(int key, bool state)
{
int index = key >> 3;

int mask = 1 << (key & 7);

ByteArray ba = RxKeyboard.s_keyPressed;

int val = ba[index];

if (state)
{
val = val | mask;
}
else
{
val = val & ~mask;
}

ba[index] = val;
}

private static void SetReleasedState(int key, bool state)
{
int index = key >> 3;

int mask = 1 << (key & 7);

ByteArray ba = RxKeyboard.s_keyReleased;

int val = ba[index];

if (state)
{
val = val | mask;
}
else
{
val = val & ~mask;
}

ba[index] = val;
}

/// <summary>
/// An empty key vector never fires, because none of its keys can be newly pressed.
/// </summary>
public static void RegisterHandler(Vector<int> keys, System.Delegate callback)
{
RxKeyboard.s_handlers[callback] = keys;
}

public static void UnregisterHandler(System.Delegate callback)
{
Support.Delete(RxKeyboard.s_handlers, callback);
}

private static void OnKeyDown(KeyboardEvent @event)
{
// Reads focus from the root of the event's current target. Any non-null focus drops the event
// unless IgnoreFocus(true) was called.
if (!PSUnaryOperation.UntypedEqualsNull(RxKeyboard.s_focusGetter.GetMemberToUntyped(RxKeyboard.s_rootGetter.GetMemberToUntyped(@event.currentTarget))) && RxKeyboard.s_ignoreFocus == false)
{
return;
}

uint key = @event.keyCode;

// An auto-repeated key down finds the key already held, so the pressed bit is raised only on the
// first down.
if (!RxKeyboard.IsDown((int)key))
{
RxKeyboard.SetDownState((int)key, true);

RxKeyboard.SetPressedState((int)key, true);
}

var enumerator = flash.utils.Dictionary.GetKeyEnumerator(RxKeyboard.s_handlers);

while (enumerator.MoveNext())
{
var callback = (System.Delegate)(object)enumerator.Current;

var keys = (Vector<int>)(RxKeyboard.s_handlers[callback]);

// The inner loop stops at the first key that is not held, since that already rules the callback
// out.
bool isAtLeastOneKeyPressed = false;

bool areAllKeysDown = true;

Vector<int>.VectorEnumeratorStruct vectorEnumerator = Vector<int>.GetValueEnumerator(keys);

while (vectorEnumerator.MoveNext())
{
key = (uint)vectorEnumerator.Current;

if (RxKeyboard.IsPressed((int)key))
{
isAtLeastOneKeyPressed = true;
}

if (!RxKeyboard.IsDown((int)key))
{
areAllKeysDown = false;

break;
}
}

// Pressed bits last until Reset, so another key down before Reset can fire the same matching
// combination again.
if (isAtLeastOneKeyPressed && areAllKeysDown && callback != null)
{
RxKeyboard.s_callbackInvoker.InvokeAction0(callback);
}
}
}

private static void OnKeyUp(KeyboardEvent @event)
{
if (!PSUnaryOperation.UntypedEqualsNull(RxKeyboard.s_focusGetter.GetMemberToUntyped(RxKeyboard.s_rootGetter.GetMemberToUntyped(@event.currentTarget))) && RxKeyboard.s_ignoreFocus == false)
{
return;
}

// Codes of 256 and above have no bit in the 32-byte sets and are ignored here.
if (@event.keyCode < 256)
{
RxKeyboard.SetDownState((int)@event.keyCode, false);

RxKeyboard.SetReleasedState((int)@event.keyCode, true);
}
}
}
}
