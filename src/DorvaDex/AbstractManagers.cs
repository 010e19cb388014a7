using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DorvaDex.Data;
using UnityEngine;

namespace DorvaDex
{
    /// <summary>
    /// Base of the Managers component, which holds one static property per manager. On Awake it fills
    /// each [Manager] property from the components on its own object and adds the popup manager.
    /// On Start it runs PreInit on every manager, begins the platform's login and waits while
    /// IsWaitingForLogins, then starts the managers stage by stage (InitStageArg order, the managers
    /// without a stage last): a stage starts when every manager of the one before has Status Started.
    /// INIT_PROGRESS (0 to 100) follows the stages; then IsReady is set and MANAGERS_BECAME_READY is
    /// broadcast. Every server reply goes through DispatchAPIResponse.
    /// </summary>
    public class AbstractManagers : MonoBehaviour
    {
        private const BindingFlags StaticFlags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

        private struct StagedManager
        {
            public IManager Manager;
            public int Stage;
        }

        /// <summary>
        /// The hooked managers in start order.
        /// </summary>
        private static readonly List<StagedManager> _managers = new List<StagedManager>();

        private static readonly GameClock _gameTime = new GameClock();
        private static readonly DataStore _data = new DataStore();
        private static readonly WWWLoader _www = new WWWLoader();
        private static readonly AssetBundleLoader _assetBundles = new AssetBundleLoader();

        public static AbstractManagers instance { get; private set; }

        public static PopupManager Popup { get; private set; }

        public static GameClock GameTime
        {
            get { return _gameTime; }
        }

        public static DataStore Data
        {
            get { return _data; }
        }

        public static WWWLoader WWW
        {
            get { return _www; }
        }

        public static AssetBundleLoader AssetBundles
        {
            get { return _assetBundles; }
        }

        /// <summary>
        /// True once every manager has started; false again after ForceShutdown.
        /// </summary>
        public static bool IsReady { get; private set; }

        //=====================================================
        // PLATFORM LOGIN HOOKS
        //=====================================================

        /// <summary>
        /// The stages wait while this is true.
        /// </summary>
        protected virtual bool IsWaitingForLogins
        {
            get { return false; }
        }

        protected virtual string _UserID
        {
            get { return null; }
        }

        protected virtual string _Password
        {
            get { return null; }
        }

        /// <summary>
        /// The login step of the mobile builds (iPhone and Android).
        /// </summary>
        protected virtual void BeginLogin_iPhone()
        {
        }

        /// <summary>
        /// The login step of every other build (the web build).
        /// </summary>
        protected virtual void BeginLogin_Webplayer()
        {
        }

        //=====================================================
        // START
        //=====================================================

        private void Awake()
        {
            instance = this;
            IsReady = false;
            Popup = gameObject.GetComponent<PopupManager>();
            if (Popup == null)
            {
                Popup = gameObject.AddComponent<PopupManager>();
            }
            HookUpManagers();
        }

        private void Start()
        {
            StartCoroutine(RunStartup(true));
        }

        /// <summary>
        /// Fills every [Manager] static property: with the component of the property's type on this
        /// object, or with what the CustomHookup method returns.
        /// </summary>
        private void HookUpManagers()
        {
            _managers.Clear();
            List<StagedManager> hooked = new List<StagedManager>();
            foreach (PropertyInfo property in GetType().GetProperties(StaticFlags))
            {
                ManagerAttribute attribute = (ManagerAttribute)Attribute.GetCustomAttribute(property, typeof(ManagerAttribute));
                if (attribute == null)
                {
                    continue;
                }
                object value;
                if (!string.IsNullOrEmpty(attribute.CustomHookup))
                {
                    MethodInfo hookup = GetType().GetMethod(attribute.CustomHookup, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                    value = hookup.Invoke(hookup.IsStatic ? null : this, null);
                }
                else
                {
                    value = gameObject.GetComponent(property.PropertyType);
                }
                if (value is UnityEngine.Object && !(UnityEngine.Object)value)
                {
                    value = null;
                }
                if (value == null)
                {
                    Debug.LogError("Managers: no " + property.PropertyType.Name + " for " + property.Name);
                }
                property.GetSetMethod(true).Invoke(null, new object[] { value });

                IManager manager = value as IManager;
                if (manager != null && !hooked.Exists(entry => entry.Manager == manager))
                {
                    StagedManager staged = new StagedManager();
                    staged.Manager = manager;
                    staged.Stage = attribute.InitStageArg;
                    hooked.Add(staged);
                }
            }

            // Numbered stages in order, then the managers without a stage. The sort is stable, so
            // managers of one stage keep the order of their properties.
            int lastStage = -1;
            foreach (StagedManager staged in hooked)
            {
                lastStage = Math.Max(lastStage, staged.Stage);
            }
            for (int i = 0; i < hooked.Count; i++)
            {
                if (hooked[i].Stage == ManagerAttribute.DefaultStage)
                {
                    StagedManager staged = hooked[i];
                    staged.Stage = lastStage + 1;
                    hooked[i] = staged;
                }
            }
            for (int stage = 0; stage <= lastStage + 1; stage++)
            {
                foreach (StagedManager staged in hooked)
                {
                    if (staged.Stage == stage)
                    {
                        _managers.Add(staged);
                    }
                }
            }
        }

        private IEnumerator RunStartup(bool beginLogin)
        {
            foreach (StagedManager staged in _managers)
            {
                staged.Manager.PreInit();
            }

            if (beginLogin)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
                {
                    BeginLogin_iPhone();
                }
                else
                {
                    BeginLogin_Webplayer();
                }
            }
            while (IsWaitingForLogins)
            {
                yield return null;
            }

            Messenger<int>.Broadcast(MessengerEvents.INIT_PROGRESS, 0);
            int index = 0;
            while (index < _managers.Count)
            {
                int stage = _managers[index].Stage;
                int end = index;
                while (end < _managers.Count && _managers[end].Stage == stage)
                {
                    _managers[end].Manager.Startup();
                    end++;
                }
                for (int i = index; i < end; i++)
                {
                    while (_managers[i].Manager.Status != TManagerStatus.Started)
                    {
                        yield return null;
                    }
                }
                index = end;
                Messenger<int>.Broadcast(MessengerEvents.INIT_PROGRESS, index * 100 / _managers.Count);
            }

            IsReady = true;
            Debug.Log("Managers: " + MessengerEvents.MANAGERS_BECAME_READY);
            Messenger.Broadcast(MessengerEvents.MANAGERS_BECAME_READY);
        }

        /// <summary>
        /// Shuts every manager down (in reverse start order), clears IsReady and broadcasts
        /// MANAGERS_SHUTDOWN.
        /// </summary>
        public static void ForceShutdown()
        {
            IsReady = false;
            for (int i = _managers.Count - 1; i >= 0; i--)
            {
                _managers[i].Manager.Shutdown();
            }
            Messenger.Broadcast(MessengerEvents.MANAGERS_SHUTDOWN);
        }

        /// <summary>
        /// Runs the stages again, as at start (without a new login).
        /// </summary>
        public static void ForceStartup()
        {
            instance.StartCoroutine(instance.RunStartup(false));
        }

        //=====================================================
        // SERVER REPLIES
        //=====================================================

        /// <summary>
        /// Takes the reply's "time" as the server time, merges its top-level keys into Data and hands it
        /// to every manager's OnAPIResponse, started or not.
        /// </summary>
        public static void DispatchAPIResponse(JSONObject json)
        {
            JSONObject time;
            if (json.TryGetField("time", out time) && time)
            {
                _gameTime.Sync(time.LongValue);
            }
            _data.Merge(json);
            foreach (StagedManager staged in _managers)
            {
                staged.Manager.OnAPIResponse(json);
            }
        }
    }
}
