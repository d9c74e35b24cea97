// Stand-in for FMOD for Unity (FMOD, FMOD.Studio, FMODUnity) and Unity's AOT attribute, which can't
// be had here. It is not FMOD and plays no sound: an event instance keeps its timeline, pause,
// volume and parameters, and calls its programmer-sound callback as FMOD does, with the properties
// in unmanaged memory; a sound is made for an existing file and kept until it is released.
// Only the members that the scripts in src/ and the example host call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using FMOD.Studio;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_FILE_NOTFOUND,
        ERR_INVALID_HANDLE
    }

    [Flags]
    public enum MODE : uint
    {
        LOOP_NORMAL = 1,
        CREATECOMPRESSEDSAMPLE = 2,
        NONBLOCKING = 4
    }

    public struct Sound
    {
        internal static readonly Dictionary<IntPtr, string> files = new Dictionary<IntPtr, string>(); // Sounds not yet released
        internal static int lastHandle;
        public IntPtr handle;

        public Sound(IntPtr ptr)
        {
            handle = ptr;
        }

        public RESULT release()
        {
            return files.Remove(handle) ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }

    public struct System
    {
        public RESULT createSound(string name, MODE mode, out Sound sound)
        {
            sound = new Sound(IntPtr.Zero);
            if (!File.Exists(name))
                return RESULT.ERR_FILE_NOTFOUND;

            sound.handle = new IntPtr(++Sound.lastHandle);
            Sound.files[sound.handle] = name;
            return RESULT.OK;
        }
    }
}

namespace FMOD.Studio
{
    [Flags]
    public enum EVENT_CALLBACK_TYPE : uint
    {
        CREATE_PROGRAMMER_SOUND = 1,
        DESTROY_PROGRAMMER_SOUND = 2
    }

    public enum STOP_MODE
    {
        IMMEDIATE
    }

    public delegate RESULT EVENT_CALLBACK(EVENT_CALLBACK_TYPE type, IntPtr _event, IntPtr parameters);

    [StructLayout(LayoutKind.Sequential)]
    public struct PROGRAMMER_SOUND_PROPERTIES
    {
        public IntPtr sound;
    }

    // What the stand-in keeps of one event instance.
    internal class EventState
    {
        internal string path;
        internal EVENT_CALLBACK callback;
        internal EVENT_CALLBACK_TYPE callbackMask;
        internal bool started;
        internal bool paused;
        internal bool soundCreated;
        internal float position; // Timeline position in ms
        internal float volume = 1f;
        internal readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        internal IntPtr sound;

        // Calls the callback with the properties in unmanaged memory, and keeps the sound that it
        // writes back there.
        internal void Callback(IntPtr handle, EVENT_CALLBACK_TYPE type)
        {
            if (callback == null || (callbackMask & type) == 0)
                return;

            IntPtr properties = Marshal.AllocHGlobal(Marshal.SizeOf<PROGRAMMER_SOUND_PROPERTIES>());
            Marshal.StructureToPtr(new PROGRAMMER_SOUND_PROPERTIES { sound = sound }, properties, false);
            callback(type, handle, properties);
            sound = Marshal.PtrToStructure<PROGRAMMER_SOUND_PROPERTIES>(properties).sound;
            Marshal.FreeHGlobal(properties);
        }
    }

    public struct EventInstance
    {
        internal static readonly Dictionary<IntPtr, EventState> states = new Dictionary<IntPtr, EventState>(); // Instances not yet released
        public IntPtr handle;

        public EventInstance(IntPtr ptr)
        {
            handle = ptr;
        }

        public bool isValid()
        {
            return states.ContainsKey(handle);
        }

        private RESULT Change(Action<EventState> change)
        {
            EventState state;
            if (!states.TryGetValue(handle, out state))
                return RESULT.ERR_INVALID_HANDLE;

            change(state);
            return RESULT.OK;
        }

        public RESULT setCallback(EVENT_CALLBACK callback, EVENT_CALLBACK_TYPE callbackmask)
        {
            return Change(state => { state.callback = callback; state.callbackMask = callbackmask; });
        }

        // The programmer sound is made on the next frame.
        public RESULT start()
        {
            return Change(state => state.started = true);
        }

        public RESULT stop(STOP_MODE mode)
        {
            IntPtr instance = handle;
            return Change(state =>
            {
                if (state.soundCreated)
                    state.Callback(instance, EVENT_CALLBACK_TYPE.DESTROY_PROGRAMMER_SOUND);
                state.started = false;
                state.soundCreated = false;
            });
        }

        public RESULT release()
        {
            return states.Remove(handle) ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT getTimelinePosition(out int position)
        {
            EventState state;
            states.TryGetValue(handle, out state);
            position = state != null ? (int)Math.Round(state.position) : 0;
            return state != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT setTimelinePosition(int position)
        {
            return Change(state => state.position = position);
        }

        public RESULT setPaused(bool paused)
        {
            return Change(state => state.paused = paused);
        }

        public RESULT setVolume(float volume)
        {
            return Change(state => state.volume = volume);
        }

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            return Change(state => state.parameters[name] = value);
        }
    }
}

namespace FMODUnity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute
    {
    }

    public class RuntimeManager
    {
        private static int lastHandle;

        public static FMOD.System CoreSystem
        {
            get { return new FMOD.System(); }
        }

        public static EventInstance CreateInstance(string path)
        {
            EventInstance instance = new EventInstance(new IntPtr(++lastHandle));
            EventInstance.states[instance.handle] = new EventState { path = path };
            return instance;
        }

        // A frame: a started event makes its programmer sound once, and its timeline runs while
        // it is not paused.
        internal static void Update(float deltaTime)
        {
            foreach (KeyValuePair<IntPtr, EventState> instance in new List<KeyValuePair<IntPtr, EventState>>(EventInstance.states))
            {
                EventState state = instance.Value;
                if (!state.started)
                    continue;

                if (!state.soundCreated)
                {
                    state.soundCreated = true;
                    state.Callback(instance.Key, EVENT_CALLBACK_TYPE.CREATE_PROGRAMMER_SOUND);
                }
                if (!state.paused)
                    state.position += deltaTime * 1000f;
            }
        }
    }
}

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
