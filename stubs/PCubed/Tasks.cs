// Stand-in for MelriLor.PCubed.Tasks (SDK not present): the sign-in task machines (device/token auto-login, Facebook sign-in through the FB stand-in).
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook;
using MelriLor.PCubed.Services;

namespace MelriLor.PCubed.Tasks
{
    /// <summary>Called when a task machine has finished.</summary>
    public delegate void TaskMachineComplete(ServerTaskMachine machine);

    /// <summary>
    /// Runs its steps one after another; the first failing step ends it with Failure.
    /// </summary>
    public class ServerTaskMachine
    {
        /// <summary>How the machine ended.</summary>
        public enum Result
        {
            Running,
            Success,
            Failure
        }

        private readonly Action<ServerTaskMachine, Action<bool>>[] m_steps;
        private TaskMachineComplete m_onComplete;

        internal ServerTaskMachine(params Action<ServerTaskMachine, Action<bool>>[] steps)
        {
            m_steps = steps;
        }

        /// <summary>How it ended (Running until then).</summary>
        public Result TaskResult { get; private set; }

        /// <summary>Values given to Begin and found by the steps ("user" holds the signed-in User on success).</summary>
        public Dictionary<string, object> MachineMetaData { get; private set; }

        /// <summary>Starts the machine.</summary>
        public void Begin(TaskMachineComplete onComplete)
        {
            Begin(onComplete, new Dictionary<string, object>());
        }

        /// <summary>Starts the machine with values for its steps.</summary>
        public void Begin(TaskMachineComplete onComplete, Dictionary<string, object> metaData)
        {
            m_onComplete = onComplete;
            MachineMetaData = metaData;
            RunStep(0);
        }

        private void RunStep(int index)
        {
            if (index == m_steps.Length)
            {
                Finish(Result.Success);
                return;
            }
            m_steps[index](this, ok =>
            {
                if (ok)
                {
                    RunStep(index + 1);
                }
                else
                {
                    Finish(Result.Failure);
                }
            });
        }

        private void Finish(Result result)
        {
            TaskResult = result;
            if (m_onComplete != null)
            {
                m_onComplete(this);
            }
        }
    }

    /// <summary>
    /// Makes the sign-in machines.
    /// </summary>
    public static class UserLoginTaskMachineFactory
    {
        /// <summary>Signs in with the "user" given (its token), else with the device; then reads Facebook friends.</summary>
        public static ServerTaskMachine CreateAutoLogin()
        {
            return new ServerTaskMachine(AutoLogin, Friends);
        }

        /// <summary>Signs in with the "service" given ("facebook"): Facebook login, link to the account, friends.</summary>
        public static ServerTaskMachine CreateSignInWith()
        {
            return new ServerTaskMachine(FacebookLogin, FacebookLink, Friends);
        }

        private static UserService Users
        {
            get { return CoreObjectManager.ServiceManager.GetService<UserService>(); }
        }

        private static void AutoLogin(ServerTaskMachine machine, Action<bool> next)
        {
            User stored;
            machine.MachineMetaData.TryGetTypedValue("user", out stored);
            Users.AutoLogin(stored, ok => Done(machine, ok, next));
        }

        private static void FacebookLogin(ServerTaskMachine machine, Action<bool> next)
        {
            string service;
            if (!machine.MachineMetaData.TryGetTypedValue("service", out service) || service != "facebook")
            {
                next(false);
                return;
            }
            if (!FB.IsInitialized)
            {
                FB.Init(() => FacebookLogin(machine, next));
                return;
            }
            if (FB.IsLoggedIn)
            {
                next(true);
                return;
            }
            // The sign-in asks for the friends its Friends step reads.
            FB.Login("user_friends", result => next(FB.IsLoggedIn));
        }

        private static void FacebookLink(ServerTaskMachine machine, Action<bool> next)
        {
            FB.API("/v2.0/me?fields=id,name", HttpMethod.GET, result =>
            {
                IDictionary<string, object> me = Answer(result);
                if (me == null)
                {
                    next(false);
                    return;
                }
                Users.LinkFacebook((string)me["id"], (string)me["name"], ok => Done(machine, ok, next));
            });
        }

        private static void Friends(ServerTaskMachine machine, Action<bool> next)
        {
            if (Users.CurrentUser.PrimaryAuthService.Type != "facebook" || !FB.IsLoggedIn)
            {
                next(true);
                return;
            }
            FB.API("/me/friends", HttpMethod.GET, result =>
            {
                List<object> data;
                if (!Answer(result).TryGetTypedValue("data", out data))
                {
                    next(true);
                    return;
                }
                Dictionary<string, string> friends = data.Cast<IDictionary<string, object>>().ToDictionary(f => (string)f["id"], f => (string)f["name"]);
                Users.UpdateFriends(friends, ok => next(true));
            });
        }

        /// <summary>The graph answer's tree, null when the call failed.</summary>
        private static IDictionary<string, object> Answer(FBResult result)
        {
            return string.IsNullOrEmpty(result.Error) ? TreeJson.Parse(result.Text) as IDictionary<string, object> : null;
        }

        private static void Done(ServerTaskMachine machine, bool ok, Action<bool> next)
        {
            if (ok)
            {
                machine.MachineMetaData["user"] = Users.CurrentUser;
            }
            next(ok);
        }
    }
}
