/*
 * The letters a word can show, A to Z in alphabetical order; count is the number of letters.
 */
public enum WordType
{
    A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    count
}
