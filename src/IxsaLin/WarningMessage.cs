namespace IxsaLin {
    /// <summary>
    /// What a message box shows: a blue warning has one button, a yes-or-no warning two.
    /// </summary>
    public class WarningMessage {
        public enum MessageEnumType {
            BlueWarning,
            YesOrNoWarning
        }

        public MessageEnumType type;
        public string title;
        public string message;
        public string okText;
        public string cancelText;

        public WarningMessage(MessageEnumType type, string title, string message, string okText, string cancelText) {
            this.type = type;
            this.title = title;
            this.message = message;
            this.okText = okText;
            this.cancelText = cancelText;
        }
    }
}
