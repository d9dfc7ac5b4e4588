using System;
using CommonHybridApp.Helper;
using Xamarin.Forms;

namespace CommonHybridApp.Views.Controls
{
    /// <summary>
    /// 쇼핑몰 페이지를 보여주는 웹뷰. 각 속성에 새 값이 들어오면 플랫폼 렌더러가 해당 동작을 한다.
    /// </summary>
    public class HybridWebView : View
    {
        /// <summary>
        /// One receiver at a time. RegisterAction replaces the previous one.
        /// </summary>
        private Action<string> action;

        // 플랫폼 렌더러 (Resume, Pause)
        public ICustomWebviewRenderer renderer;

        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(HybridWebView), default(string));
        /// <summary>
        /// These properties act as commands. A BindableProperty raises no change when set to its
        /// current value, so repeating a command needs a different value each time.
        /// </summary>
        public static readonly BindableProperty GoBackProperty = BindableProperty.Create(nameof(GoBack), typeof(string), typeof(HybridWebView), default(string));
        public static readonly BindableProperty RefreshProperty = BindableProperty.Create(nameof(Refresh), typeof(string), typeof(HybridWebView), default(string));
        public static readonly BindableProperty HomeProperty = BindableProperty.Create(nameof(Home), typeof(string), typeof(HybridWebView), default(string));
        public static readonly BindableProperty GoBasketProperty = BindableProperty.Create(nameof(GoBasket), typeof(string), typeof(HybridWebView), default(string));
        public static readonly BindableProperty GoSimpleDeliveryCheckProperty = BindableProperty.Create(nameof(GoSimpleDeliveryCheck), typeof(string), typeof(HybridWebView), default(string));

        // 불러올 주소
        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
        // 뒤로가기 ("-close" 로 끝나면 하드웨어 뒤로가기)
        public string GoBack
        {
            get { return (string)GetValue(GoBackProperty); }
            set { SetValue(GoBackProperty, value); }
        }
        // 새로고침
        public string Refresh
        {
            get { return (string)GetValue(RefreshProperty); }
            set { SetValue(RefreshProperty, value); }
        }
        // 홈
        public string Home
        {
            get { return (string)GetValue(HomeProperty); }
            set { SetValue(HomeProperty, value); }
        }
        // 장바구니 (페이지의 GoBasket())
        public string GoBasket
        {
            get { return (string)GetValue(GoBasketProperty); }
            set { SetValue(GoBasketProperty, value); }
        }
        // 배송 조회 (페이지의 GoSimpleDeliveryCheck())
        public string GoSimpleDeliveryCheck
        {
            get { return (string)GetValue(GoSimpleDeliveryCheckProperty); }
            set { SetValue(GoSimpleDeliveryCheckProperty, value); }
        }

        /// <summary>
        /// 페이지에서 앱으로 오는 메시지를 받을 곳
        /// </summary>
        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }

        public void Cleanup()
        {
            // After this, messages from the page are dropped until RegisterAction is called again.
            action = null;
        }

        public void InvokeAction(string data)
        {
            // Messages are dropped when no receiver is registered or the data is null. The
            // receiver never gets null.
            if (action == null || data == null)
            {
                return;
            }
            action.Invoke(data);
        }

        public void Resume()
        {
            if (renderer != null)
                renderer.Resume();
        }

        public void Pause()
        {
            if (renderer != null)
                renderer.Pause();
        }
    }
}
