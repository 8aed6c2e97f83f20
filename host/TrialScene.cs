using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The trial part of the main scene, as the Unity scene held it: the store with the products
    /// the buy panel asks for, and the trial client's account and buy panels, inactive children of
    /// the trial object until TriLast shows them. Each panel is a canvas the gaze can reach; its
    /// buttons call the panel as the scene's persistent listeners did.
    /// </summary>
    internal static class TrialScene
    {
        internal static void Build(SyranexTrial2 trial)
        {
            // The billing plugin's settings list the products; the store keeps them.
            var store = new GameObject("UM_InAppPurchaseManager").AddComponent<UM_InAppPurchaseManager>();
            store.InAppProducts.Add(new UM_InAppProduct { id = "full_game", LocalizedPrice = "$4.99" });
            store.InAppProducts.Add(new UM_InAppProduct { id = "full_game_sale", LocalizedPrice = "$2.49" });

            var account = Panel<SyranexCenterPanelScript>(trial, "SyranexCenterPanel");
            Label(account.registerPanel, "RegisterText", "Register with your e-mail, or join with your member code.");
            account.emailInput.transform.SetParent(account.registerPanel.transform, false);
            MakeButton(account.registerPanel, "RegisterButton", "Register", account.SendRegisterInfo);
            account.memberCodeInput.transform.SetParent(account.registerPanel.transform, false);
            MakeButton(account.registerPanel, "JoinButton", "Join", () => account.SendSyranexCode(account.memberCodeInput.text));
            // The panel never reads a password.
            account.passwordInput.gameObject.SetActive(false);
            Label(account.activatePanel, "ActivateText", "Confirm your account with the link we sent to your e-mail.");
            MakeButton(account.activatePanel, "CheckActivationButton", "Check activation", account.CheckActivation);
            MakeButton(account.activatePanel, "ResendButton", "Resend e-mail", account.ResendEmail);
            Label(account.needInternetPanel, "NeedInternetText", "No connection to the licence server.");
            MakeButton(account.needInternetPanel, "RetryButton", "Retry", account.InternetRetry);
            Label(account.waitPanel, "WaitText", "Please wait...");
            account.errorText.transform.SetParent(account.errorPanel.transform, false);
            MakeButton(account.errorPanel, "TryAgainButton", "Try again", account.TryAgain);
            Label(account.signedPanel, "SignedText", "You are signed in.");
            Label(account.resendEmailPanel, "ResendText", "Send the confirmation e-mail again?");
            MakeButton(account.resendEmailPanel, "SendAgainButton", "Send again", account.SendRegisterInfo);
            MakeButton(account.resendEmailPanel, "CancelButton", "Cancel", account.TryAgain);

            var buy = Panel<BuyPanelScript>(trial, "BuyPanel");
            Label(buy.registerPanel, "BuyRegisterText", "Members register on the account panel.");
            buy.prebuyText.AddComponent<Text>();
            // The store's price is written into the buy button's caption.
            MakeButton(buy.buyButton, "Buy", buy.Buy);
            MakeButton(buy.restoreButton, "Restore purchases", buy.Restore);
            buy.alreadyBoughtText.AddComponent<Text>().text = "You own the full game.";
            buy.loadingImage.AddComponent<Image>();
            Label(buy.loadingImage, "LoadingText", "Loading...");
            // The trial UI's back button, shown to owners only.
            var back = Prefabs.Child<Transform>(buy, "backButton").gameObject;
            back.SetActive(false);

            trial.centerPanel = account.gameObject;
            trial.buyPanel = buy.gameObject;
            trial.backButton = back;
            account.gameObject.SetActive(false);
            buy.gameObject.SetActive(false);
        }

        /// <summary>A panel on its own canvas inside the trial object, with a blank child for each field.</summary>
        private static T Panel<T>(Component trial, string name) where T : MonoBehaviour
        {
            var panel = Prefabs.Child<GraphicRaycaster>(trial, name).gameObject.AddComponent<T>();
            Prefabs.Fill(panel, new Dictionary<string, int>(), 1);
            return panel;
        }

        private static void Label(GameObject parent, string name, string text)
        {
            Prefabs.Child<Text>(parent.transform, name).text = text;
        }

        private static void MakeButton(GameObject parent, string name, string caption, UnityAction onClick)
        {
            MakeButton(Prefabs.Child<Transform>(parent.transform, name).gameObject, caption, onClick);
        }

        /// <summary>Makes the object a button with its caption; onClick calls the panel.</summary>
        private static void MakeButton(GameObject go, string caption, UnityAction onClick)
        {
            go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            Prefabs.Child<Text>(button, "Text").text = caption;
            button.onClick.AddListener(onClick);
        }
    }
}
