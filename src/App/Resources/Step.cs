namespace App.Resources {
    /// <summary>
    /// Steps 0 to 9, passed to IEditableView.Append; the first five are named by the colour a message
    /// of that severity is shown in.
    /// </summary>
    public enum Step : int {
        Step0 = 0,
        Step1 = 1,
        Step2 = 2,
        Step3 = 3,
        Step4 = 4,
        Step5 = 5,
        Step6 = 6,
        Step7 = 7,
        Step8 = 8,
        Step9 = 9,
        Gray = Step0,
        Black = Step1,
        Red = Step2,
        DarkRed = Step3,
        Magenta = Step4,
    }
}
