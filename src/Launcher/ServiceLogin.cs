/*
 * Wraps the login, registration, password-reset, update-list and bootstrap endpoints as static
 * calls that each return a BaseModel. Every call goes through GetServiceResult for GET or
 * PostServiceResult for POST, which hand the request to HttpClientHelper and turn a missing
 * response into a failure model. Each real response is then checked for code -1, which restarts
 * the launcher, and code 1000, which shows the server message and logs out once. Both reactions
 * are sent to the launcher's main thread when the request ran on another thread.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Model;

namespace MarketingPlatform.Client
{
    public class ServiceLogin
    {
        public static BaseModel<List<AssemblyInfo>> GetUpdateAssemblies()
        {
            return GetServiceResult<List<AssemblyInfo>>("api/common/getupdateassemblies");
        }

        public static BaseModel<object> Login(string userName, string passwordMd5)
        {
            // The password is sent exactly as passed in, unlike Register and ResetPassword, which
            // first pass it through Util.EncryptString.
            return PostServiceResult<object>("api/user/auth/login", new KeyValuePair<string, string>[] { new KeyValuePair<string, string>("username", userName), new KeyValuePair<string, string>("password", passwordMd5) });
        }

        /// <summary>
        /// 启动时的自动登录，由服务器负责自动登录。
        /// </summary>
        /// <returns>一个Login对象</returns>
        public static BaseModel<object> AutoLogin()
        {
            // 由于其天然使用了cookie，故不需要传入用户名和md5密码
            return GetServiceResult<object>("api/user/auth/autologin");
        }

        public static BaseModel<object> Register(string userName, string checkCode, string password)
        {
            return PostServiceResult<object>("api/user/auth/reg", new KeyValuePair<string, string>[] {
                new KeyValuePair<string, string>("mobile", userName), 
                new KeyValuePair<string, string>("code", checkCode), 
                new KeyValuePair<string, string>("password", Util.EncryptString(password))
            });
         }

        public static BaseModel<object> SendRegisterCheckCode(string mobile)
        {
            return GetServiceResult<object>("api/user/auth/regsms", new KeyValuePair<string, string>[] { new KeyValuePair<string, string>("mobile", mobile) });
        }

        public static BaseModel<object> SendForgotPasswordCheckCode(string mobile)
        {
            return GetServiceResult<object>("api/user/auth/forgetsms", new KeyValuePair<string, string>[] { new KeyValuePair<string, string>("mobile", mobile) });
        }

        public static BaseModel<object> ResetPassword(string userName, string checkCode, string password)
        {
            return PostServiceResult<object>("api/user/auth/forgetpassword", new KeyValuePair<string, string>[] {
                new KeyValuePair<string, string>("mobile", userName),
                new KeyValuePair<string, string>("code", checkCode),
                new KeyValuePair<string, string>("password", Util.EncryptString(password))
            });
        }

        public static BaseModel<List<KeyValuePair<string, string>>> Bootstrap()
        {
            return GetServiceResult<List<KeyValuePair<string, string>>>("api/common/bootstrap");
        }

        /// <summary>
        /// Never returns null. A null response becomes a model with Code int.MinValue, so IsSuccess
        /// is false and Msg holds the network-failure text.
        /// </summary>
        private static BaseModel<T> GetServiceResult<T>(string url, IEnumerable<KeyValuePair<string, string>> data = null)
        {
            var response = HttpClientHelper.GetResponseWithJsonAccept<BaseModel<T>>(url, data);
            BaseModel<T> baseModel = null;
            if (response != null)
            {
                baseModel = response;

                // Both checks run on every non-null response before the caller sees it, so any
                // endpoint can trigger a restart or a logout.
                CheckNewVersion(baseModel.Code);

                // 检查是否用户信息找不到
                CheckUser(baseModel.Code, baseModel.Msg);
            }
            else
            {
                baseModel = new BaseModel<T>
                {
                    Code = int.MinValue,
                    Msg = BusinessConstLogin.VisitServerFailure
                };
            }

            return baseModel;
        }

        /// <summary>
        /// Works like GetServiceResult for POST requests, with the same null handling and code
        /// checks; unlike it, T must be a class with a parameterless constructor.
        /// </summary>
        private static BaseModel<T> PostServiceResult<T>(string url, IEnumerable<KeyValuePair<string, string>> data) where T : class, new()
        {
            var response = HttpClientHelper.PostResponseWithJsonAccept<BaseModel<T>>(url, data, "");
            BaseModel<T> baseModel = null;
            if (response != null)
            {
                baseModel = response;

                CheckNewVersion(baseModel.Code);
                CheckUser(baseModel.Code, baseModel.Msg);
            }
            else
            {
                baseModel = new BaseModel<T>
                {
                    Code = int.MinValue,
                    Msg = BusinessConstLogin.VisitServerFailure
                };
            }

            return baseModel;
        }

        /// <summary>
        /// 检查是否游览器指示新版本的code，如果检查到，执行升级。
        /// </summary>
        private static void CheckNewVersion(int code)
        {
            // 如果指示有新版本了
            if (code == -1)
            {
                // 主线程直接执行
                if (System.Threading.Thread.CurrentThread.ManagedThreadId == Launcher.MainThreadId)
                {
                    ReportHasUpdate();
                }
                // 否则通过调度器转到主线程执行
                else
                {
                    // BeginInvoke does not wait, so on a worker thread the response goes back to
                    // the caller before the restart runs; Send is the highest dispatcher priority.
                    Launcher.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() => { ReportHasUpdate(); }));
                }
            }
        }

        /// <summary>
        /// 检查是否游览器指示，说明当前用户已经没有对应账户的code，如果检查到，则执行注销。
        /// </summary>
        private static void CheckUser(int code, string msg)
        {
            // 如果指示找不到用户
            if (code == 1000)
            {
                // 主线程直接执行
                if (System.Threading.Thread.CurrentThread.ManagedThreadId == Launcher.MainThreadId)
                {
                    ReportNotFindUser(msg);
                }
                // 否则通过调度器转到主线程执行
                else
                {
                    // msg is captured by the lambda, so the queued call still shows the server's
                    // text.
                    Launcher.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() => { ReportNotFindUser(msg); }));
                }
            }
        }

        private static void ReportHasUpdate()
        {
            // 重新运行启动器程序
            Launcher.Restart();
        }

        private static void ReportNotFindUser(string msg)
        {
            // 只执行一次注销
            if (Interlocked.CompareExchange(ref Launcher.HasLogout, 1, 0) == 0)
            {
                var machineCode = "";
                
                Launcher.ShowMessage(msg, machineCode);
                // The logout callback runs only while the main window is visible; otherwise only
                // the message is shown.
                if (Launcher.MainWindow?.Visibility == System.Windows.Visibility.Visible)
                    Launcher.LogoutCallback?.Invoke();
            }
        }

    }
}
