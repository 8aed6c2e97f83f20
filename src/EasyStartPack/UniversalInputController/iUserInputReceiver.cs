using System.Collections.Generic;

namespace EasyStartPack.UniversalInputController
{
    /// <summary>
    /// Интерфейс подписчика универсального контроллера пользовательского ввода.
    /// Реализуя данный интерфейс объекты получают возможность регистрации в контроллере
    /// универсального пользовательского ввода.
    /// </summary>
    internal interface iUserInputReceiver
    {
        /// <summary>
        /// Приоритет подписчика на получение сообщений ввода,
        /// 0 - наивысший.
        /// </summary>
        byte UniversalInputSubscriberPriority { get; }

        /// <summary>
        /// Метод, вызываемый для обработки событий пользовательского ввода
        /// </summary>
        void HandleUserInputs(List<ScreenHit> ScreenHits, List<KeyboardHit> KeyboardHits);

        /// <summary>
        /// Метод, вызываемый для обработки события отсутствия пользовательского ввода
        /// </summary>
        void HandleUserInputsNone();
    }
}
