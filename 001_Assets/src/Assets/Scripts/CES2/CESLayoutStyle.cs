// how the editor lays out new objects in the graph
public enum CESLayoutStyle {
    Horizontal,
    Vertical,
}
