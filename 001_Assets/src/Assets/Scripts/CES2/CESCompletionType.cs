// why a cause and effect system stopped running
public enum CESCompletionType {
    Other,
    Terminator,
    TriggerExit,
}
