/*
 * Keeps the current input scheme (Normal or Reverse), the rate-us panel and the last panel shown.
 * ShowPanel only records the panel; it changes no object.
 */
using UnityEngine;

namespace GameUI
{
    public class UiManager : MonoBehaviour
    {
        public enum InputSystem
        {
            Normal,
            Reverse
        }

        public enum UiPanelType
        {
            MainPanel
        }

        public static UiManager Instance;
        public InputSystem currentInputSystem;
        public GameObject rateUsPanel;

        // None until a panel is shown.
        public UiPanelType? ShownPanel { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        public void ShowPanel(UiPanelType panel)
        {
            ShownPanel = panel;
        }
    }
}
