// when an interrupt prerequisite cuts an action short (combinable)
[System.Flags]
public enum CESInterruptType {
    Action = 1,
    PostDelay = 2,
    Complete = 4,
}
